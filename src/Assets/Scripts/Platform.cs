/// <summary>
/// Names the three target platforms: desktop, iOS and Android.
/// </summary>
public enum Platform
{
	Desktop, IOS, Android
}

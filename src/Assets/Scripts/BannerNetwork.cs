/// <summary>
/// Enumerates the four banner ad networks a setting can choose between.
/// </summary>
public enum BannerNetwork
{
	Millenial, Admob, Inneractive, Jumptap
}

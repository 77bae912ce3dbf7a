/// <summary>
/// Enumerates the four road areas: Intro, Canyon, Mines and River.
/// </summary>
public enum Zone
{
    Intro, Canyon, Mines, River
}

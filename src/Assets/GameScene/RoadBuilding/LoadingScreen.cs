/// <summary>
/// Static holder for a single constant, BlockWidth, set to 24.
/// </summary>
public static class LoadingScreen
{
    public const float BlockWidth = 24f;
}

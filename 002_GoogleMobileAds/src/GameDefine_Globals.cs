/// <summary>
/// Steps of the option sliders (0 to 1): frame rate and graphic quality move in quarters.
/// </summary>
public static class GameDefine_Globals
{
    public const float FRAME_RATE_1_DIV4 = 0.25f;
    public const float GRAPHIC_QUALITY_1_DIV4 = 0.25f;
}

/// <summary>
/// Fixed sizes of game rules: a costume craft takes up to three option items.
/// </summary>
public static class GameDefine
{
    public const int _MAX_COSTUME_OPTION = 3;
}

/// <summary>
/// Non-decoding stand-in for the project's string hider: D returns its argument unchanged and
/// decodes nothing.
/// </summary>
public static class Raptor
{
    public static string D(string Text, bool Flag, string Key)
    {
        return Text;
    }
}

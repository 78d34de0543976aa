/// <summary>
/// The key argument that SRAV passes to Raptor.D; the stand-in Raptor.D does not read it.
/// </summary>
public static class Veloc
{
    public static readonly string g = string.Empty;
}

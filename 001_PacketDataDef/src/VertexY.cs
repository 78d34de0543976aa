/// <summary>
/// Position along the Y axis: top, bottom or center.
/// </summary>
public enum VertexY
{
        Top = 0,
        Bottom = 1,
        Center = 2
}

/// <summary>
/// Position along the X axis: left, right or center.
/// </summary>
public enum VertexX
{
        Left = 0,
        Right = 1,
        Center = 2
}

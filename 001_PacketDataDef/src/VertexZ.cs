/// <summary>
/// Position along the Z axis: front, back or center.
/// </summary>
public enum VertexZ
{
        Front = 0,
        Back = 1,
        Center = 2
}

/*
 * Play direction as a signed value: Reverse is -1, Toggle 0 and Forward 1.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle,
        Forward
    }
}

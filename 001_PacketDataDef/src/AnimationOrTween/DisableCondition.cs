/*
 * Follows Direction's sign convention: -1 disables after reverse, 1 after forward, 0 never.
 */
namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward
    }
}

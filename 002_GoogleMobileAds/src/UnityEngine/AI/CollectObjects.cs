/*
 * Three object-collection scopes for UnityEngine.AI; All is zero and therefore the default.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children,
    }
}

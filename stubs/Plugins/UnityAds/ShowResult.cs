// Stand-in for UnityEngine.Advertisements.ShowResult (Unity Ads SDK): how a shown ad ended.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }
}

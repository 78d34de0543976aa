// Stand-in for UnityEngine.Advertisements.ShowOptions (Unity Ads SDK): the callback that a Show
// reports its ShowResult to.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}

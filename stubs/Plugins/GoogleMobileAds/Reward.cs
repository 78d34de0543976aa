// Stand-in for GoogleMobileAds.Api.Reward (Google Mobile Ads SDK): the reward of a watched video,
// its type and amount; as no ad ever fills, none is ever granted.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}

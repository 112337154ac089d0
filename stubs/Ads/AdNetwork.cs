// Stand-in for the mobile ad network's rewarded-video SDK that AdManager talks to: a device
// service, not rebuilt. It plays no ad and reports every ad as watched to the end.
using System;

namespace Ads
{
    public static class AdNetwork
    {
        /// <summary>Starts the SDK; there is nothing to start here.</summary>
        public static void Initialize()
        {
        }

        /// <summary>Shows a rewarded ad; onClosed(true) means it was watched to the end.</summary>
        public static void ShowRewardedAd(string placement, Action<bool> onClosed)
        {
            onClosed(true);
        }
    }
}

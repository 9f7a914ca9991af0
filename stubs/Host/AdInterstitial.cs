// Stand-in for the ad network's interstitial ad: a printed line.
using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(GooglePlay.Host.AdInterstitial))]

namespace GooglePlay.Host
{
    class AdInterstitial : IAdInterstitial
    {
        public void ShowAd()
        {
            Console.WriteLine("[interstitial ad shown]");
        }
    }
}

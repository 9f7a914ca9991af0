/*
 * A Xamarin.Forms view that only carries a size choice; MainPage creates one with MediumRectangle.
 */
using Xamarin.Forms;


namespace GooglePlay
{
    public class AdBanner : View
    {
        public enum Sizes { Standardbanner, LargeBanner, MediumRectangle, FullBanner, Leaderboard, SmartBannerPortrait }
        public Sizes Size { get; set; }
        public AdBanner()
        {
        }
    }
}

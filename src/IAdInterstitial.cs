/*
 * MainPage resolves this through DependencyService and calls ShowAd at load and on each image tap.
 */
namespace GooglePlay
{
    public interface IAdInterstitial
    {
        void ShowAd();
    }
}

/*
 * Starts the app in a navigation stack whose first page is MainPage.
 */
using Xamarin.Forms;

namespace GooglePlay
{
    public class App : Application
    {
        public App()
        {
            MainPage = new NavigationPage(new MainPage());
        }
    }
}

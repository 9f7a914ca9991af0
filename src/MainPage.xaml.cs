/*
 * Builds the offers page in code. The constructor queues work on the UI thread that adds an ad
 * banner, shows an interstitial and starts the scrape on the thread pool. Once the scrape
 * completes, it fills a vertical StackLayout with one card per offer: a name label, a 150 by 150
 * image, a rating label, a price line and a coloured bar. The stack is then wrapped in a
 * ScrollView and set as the page Content. Any exception on this path, including a null offer list,
 * shows one generic alert.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GooglePlay
{
    public partial class MainPage : ContentPage
    {

        /// <summary>
        /// Resolved once in the constructor's queued work and reused by every image tap handler.
        /// </summary>
        IAdInterstitial adInterstitial;

        public MainPage()
        {
            InitializeComponent();

            // Runs on the UI thread and awaits the download, so the constructor returns at once.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var adBanner = new AdBanner() { Size = AdBanner.Sizes.MediumRectangle };

                    stackLayout.Children.Add(adBanner);

                    adInterstitial = DependencyService.Get<IAdInterstitial>();
                    // If no implementation is registered, DependencyService.Get returns null and
                    // this throws into the outer catch, so no offers load.
                    adInterstitial.ShowAd();

                    // Runs on the thread pool; awaited below without blocking the UI thread.
                    var task = System.Threading.Tasks.Task.Run(() => DataService.BuscainformacoesAsync());

                    var stack = new StackLayout();

                    this.ToolbarItems.Add(new ToolbarItem());

                    Title = "Jogos em Promoção";
                    stack.BackgroundColor = Color.White;
                    stack.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stack.VerticalOptions = LayoutOptions.FillAndExpand;
                    stack.Padding = new Thickness(10, 10, 10, 10);

                    // Goes on when the download ends. A null result (failed fetch) throws here, and
                    // the outer catch handles it.
                    foreach (var oferta in await task)
                    {
                        // HorizontalOptions becomes Fill once at least one offer exists, replacing
                        // the FillAndExpand set earlier; an empty list keeps FillAndExpand.
                        stack.Orientation = StackOrientation.Vertical;
                        stack.HorizontalOptions = LayoutOptions.Fill;
                        stack.Children.Add(new Label() { Text = oferta.Nome, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });


                        var img = new Image();

                        // new Uri throws on a null Imagem (no image node was found) or on a value
                        // that is not a valid absolute URI. The catch then uses a fixed
                        // placeholder image with the same size and layout.
                        try
                        {
                            img = new Image
                            {
                                Source = ImageSource.FromUri(new Uri(oferta.Imagem)),
                                HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = 150,
                                HeightRequest = 150,
                                MinimumHeightRequest = 150,
                                MinimumWidthRequest = 150,
                                VerticalOptions = LayoutOptions.Center,
                                Aspect = Aspect.Fill
                            };
                        }
                        catch (Exception ex)
                        {
                            img = new Image
                            {
                                Source = ImageSource.FromUri(new Uri("https://4.bp.blogspot.com/-Deog3V095uo/Vu19VXyGwFI/AAAAAAAAAm8/TOKVhPqgwmI1oBFNTV-Cxdgnzu9fpn3Mg/s1600/sem-foto.gif")),
                                HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = 150,
                                HeightRequest = 150,
                                MinimumHeightRequest = 150,
                                MinimumWidthRequest = 150,
                                VerticalOptions = LayoutOptions.Center,
                                Aspect = Aspect.Fill
                            };
                        }


                        // Copied into a local that the tap command captures, so each image opens
                        // its own offer's link.
                        string url = oferta.Link;

                        img.GestureRecognizers.Add(
                            new TapGestureRecognizer()
                            {
                                Command = new Command(() =>
                                {
                                    adInterstitial.ShowAd();
                                    // Not awaited, so launch failures go unobserved. An offer
                                    // without a title link has nothing to open.
                                    if (url != null)
                                    {
                                        Launcher.OpenAsync(new Uri(url));
                                    }

                                })
                            }
                        );

                        stack.Children.Add(img);

                        stack.Children.Add(new Label() { Text = oferta.Estrelas, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
                        // For example, PrecoDe "R$ 10,00" and PrecoPor "R$ 5,00" give "DE: R$
                        // 10,00 POR: R$ 5,00"; a null price shows as empty text.
                        stack.Children.Add(new Label() { Text = "DE: " + oferta.PrecoDe + " POR: " + oferta.PrecoPor, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

                        BoxView boxView = new BoxView
                        {
                            HeightRequest = 10,
                            Color = Color.FromRgb(255, 52, 103)
                        };

                        stack.Children.Add(boxView);
                        // Set again on every pass with the same value, so the spacing of 10 is
                        // applied only when the list has offers.
                        stack.Spacing = 10;

                    }

                    // Runs only after every card is built, and replaces whatever Content the page
                    // had with the scrolling list.
                    Content = new ScrollView
                    {
                        Orientation = ScrollOrientation.Vertical,
                        Content = stack,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    };

                }
                catch (Exception ex)
                {
                    // Not awaited. The alert is the only sign of failure, and the page keeps the
                    // Content it had before.
                    DisplayAlert("Erro", "Ocorreu um erro, já estamos verificando o problema.", "OK");
                }
            });


        }
    }
}

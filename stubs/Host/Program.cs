// Stand-in for the phone: does the platform's part (as Forms.Init would), prints the page as text
// (again when its content changes) and, once it has loaded, taps image N for each number N read
// from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GooglePlay.Host
{
    public static class Program
    {
        // Set once the page has shown an alert.
        static bool alertou;

        static Program()
        {
            Device.PlatformServices = new PlatformServices();
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Program), Page.AlertSignalName,
                (page, alert) =>
                {
                    Console.WriteLine($"{alert.Title}: {alert.Message} [{alert.Cancel}]");
                    alertou = true;
                });
        }

        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                DataService.Loja = args[0];
            }

            var ui = new UiThread();
            SynchronizationContext.SetSynchronizationContext(ui);
            alertou = false;
            var page = (ContentPage)((NavigationPage)new App().MainPage).CurrentPage;
            var images = new List<Image>();
            Console.WriteLine(page.Title);
            Print(page.Content, images);
            // As a renderer does: DisplayAlert waits for it, and a new content is shown.
            page.IsPlatformEnabled = true;
            page.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(page.Content))
                {
                    Print(page.Content, images);
                }
            };
            // The UI thread's work runs until the page shows its offers or an alert; taps come after.
            while (!alertou && !(page.Content is ScrollView))
            {
                ui.Fila.Take()();
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (int.TryParse(line.Trim(), out var n) && n >= 1 && n <= images.Count)
                {
                    foreach (var tap in images[n - 1].GestureRecognizers.OfType<TapGestureRecognizer>())
                    {
                        tap.Command?.Execute(tap.CommandParameter);
                    }
                }
            }
        }

        static void Print(View view, List<Image> images)
        {
            switch (view)
            {
                case Label label:
                    Console.WriteLine(label.Text);
                    break;
                case Image image:
                    images.Add(image);
                    Console.WriteLine($"[image {images.Count}] {((UriImageSource)image.Source).Uri}");
                    break;
                case BoxView _:
                    Console.WriteLine("----------");
                    break;
                case AdBanner banner:
                    Console.WriteLine($"[banner {banner.Size}]");
                    break;
                case ScrollView scroll:
                    Print(scroll.Content, images);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                    {
                        Print(child, images);
                    }
                    break;
            }
        }
    }
}

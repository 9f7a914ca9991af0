// Stand-in for Xamarin.Essentials' Launcher, which throws off a phone: the browser is a printed line.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("[browser opens] " + uri);
            return Task.CompletedTask;
        }
    }
}

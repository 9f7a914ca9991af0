// Stand-in for the phone's platform services, which Forms.Init sets on a real device, and for
// its system resources, which Application asks DependencyService for.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(GooglePlay.Host.SystemResources))]

namespace GooglePlay.Host
{
    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;

        public void BeginInvokeOnMainThread(Action action) => action();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        // Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            new double[] { 14, 10, 12, 16, 20, 14, 24, 22, 18, 12 }[(int)size];

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        // Nothing calls these on this host.
        public string RuntimePlatform => throw new NotSupportedException();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }

    // The phone's UI thread: what is posted to it waits here until the host's main thread runs it.
    class UiThread : SynchronizationContext
    {
        public readonly BlockingCollection<Action> Fila = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback d, object state) => Fila.Add(() => d(state));
    }

    // The app's storage, in a folder under the machine's temporary folder.
    class FolderStore : IIsolatedStorageFile
    {
        readonly string pasta = Path.Combine(Path.GetTempPath(), "GooglePlay");

        string Caminho(string path) => Path.Combine(pasta, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Caminho(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Caminho(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Caminho(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Caminho(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Caminho(path), mode, access, share));
    }
}

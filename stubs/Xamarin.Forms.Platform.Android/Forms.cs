// Stand-in for Xamarin.Forms' Android platform: a headless platform with no renderer. Pages
// are shown by the text screen (TextScreen.cs); alerts wait in Forms.Alerts for an answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object alertSubscriber = new object();
        static bool subscribed;

        /// <summary>Alerts shown and not yet answered, oldest first (the alert hook).</summary>
        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        /// <summary>Where Application.Properties are kept; FORMS_PROPERTIES_FILE moves it.</summary>
        public static string PropertiesFile =>
            Environment.GetEnvironmentVariable("FORMS_PROPERTIES_FILE") ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Assembly.GetEntryAssembly()?.GetName().Name ?? "app", "Properties.json");

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            lock (Alerts) Alerts.Clear();
            if (subscribed) return;
            subscribed = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, (page, args) =>
            {
                lock (Alerts) Alerts.Add(args);
            });
        }

        /// <summary>Answers the oldest alert: true for its accept button.</summary>
        public static void Answer(bool accept)
        {
            AlertArguments args;
            lock (Alerts)
            {
                args = Alerts[0];
                Alerts.RemoveAt(0);
            }
            args.SetResult(accept);
        }

        class HeadlessPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Runs the action at once on the calling thread; Android posts it to the main thread.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();

            /// <summary>
            /// This ticker never fires, so animations do not advance, unlike on Android.
            /// </summary>
            public Ticker CreateTicker() => new NullTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) =>
                Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Medium: return 16;
                    case NamedSize.Large: return 20;
                    default: return 14;
                }
            }

            /// <summary>
            /// Every name gives Color.Default here; Android returns its named colors.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) { }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                // The callback runs on a thread-pool thread, not on the main thread as on Android.
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
            }

            public void QuitApplication() { }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }

        class NullTicker : Ticker
        {
            protected override void EnableTimer() { }

            protected override void DisableTimer() { }
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PropertiesDeserializer : IDeserializer
        {
            /// <summary>
            /// Kept as JSON here; Xamarin.Forms keeps these with DataContractSerializer in isolated
            /// storage.
            /// </summary>
            public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
                Task.FromResult(File.Exists(PropertiesFile)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(PropertiesFile))
                    : (IDictionary<string, object>)new Dictionary<string, object>());

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PropertiesFile));
                File.WriteAllText(PropertiesFile, JsonConvert.SerializeObject(properties));
                return Task.CompletedTask;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            application.MainPage.IsPlatformEnabled = true;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage)) application.MainPage.IsPlatformEnabled = true;
            };
            TextScreen.Application = application;
        }
    }

    /// <summary>
    /// The main thread's message loop: async continuations come back here, and RunUntilIdle runs
    /// them until no async void operation is left or one waits for an alert.
    /// </summary>
    public sealed class UiContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        int operations;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                queue.Enqueue((d, state));
                Monitor.Pulse(queue);
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            lock (queue) Monitor.Pulse(queue);
        }

        public void RunUntilIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                (SendOrPostCallback callback, object state) next;
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        if (operations == 0 || Forms.Alerts.Count > 0 || DateTime.UtcNow > end) return;
                        Monitor.Wait(queue, 50);
                        continue;
                    }
                    next = queue.Dequeue();
                }
                next.callback(next.state);
            }
        }
    }
}

// Device stand-in: a plain stand-in for the Android device and Xamarin.Forms' Android platform, which
// can't be had here. This is the phone's one main (UI) thread, with the SynchronizationContext the
// app's awaits come back to, and the platform services Forms.Init would set.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MealPreOrder.Device
{
    /// <summary>The main thread: runs what is posted to it, one at a time, in order.</summary>
    public class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _pending;
        private int _done;

        /// <summary>Runs on the main thread after each piece of work, as the platform reacts to the app.</summary>
        public event Action AfterWork;

        /// <summary>An exception the app did not catch: on the phone it would end the app.</summary>
        public event Action<Exception> Crashed;

        public MainThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "Main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Work queued or running.</summary>
        public int Pending => Volatile.Read(ref _pending);

        /// <summary>Work finished so far.</summary>
        public int Done => Volatile.Read(ref _done);

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(action);
        }

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    AfterWork?.Invoke();
                }
                catch (Exception ex)
                {
                    Crashed?.Invoke(ex);
                }
                finally
                {
                    Interlocked.Increment(ref _done);
                    Interlocked.Decrement(ref _pending);
                }
            }
        }
    }

    /// <summary>Counts the app's HTTP requests in flight, so the device knows when the app is waiting for the network.</summary>
    public class NetworkWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private int _inFlight;

        public NetworkWatch() => DiagnosticListener.AllListeners.Subscribe(this);

        public int InFlight => Volatile.Read(ref _inFlight);

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, (Predicate<string>)(_ => true));
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref _inFlight);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }

    /// <summary>What Forms.Init sets on Android: the main thread, timers, named sizes, the platform name.</summary>
    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread _mainThread;
        private readonly Action<string> _show;

        public PlatformServices(MainThread mainThread, Action<string> show)
        {
            _mainThread = mainThread;
            _show = show;
        }

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Xamarin.Forms.Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(action);

        public Ticker CreateTicker() => new MainThreadTicker(_mainThread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: case NamedSize.Header: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await new HttpClient().GetAsync(uri, cancellationToken);
            return await response.Content.ReadAsStreamAsync(cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the device stand-in.");

        public void OpenUriAction(Uri uri) => _show("Opens: " + uri.AbsoluteUri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _mainThread.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => Environment.Exit(0);

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>The animation clock, ticking on the main thread.</summary>
    public class MainThreadTicker : Ticker
    {
        private readonly MainThread _mainThread;
        private Timer _timer;

        public MainThreadTicker(MainThread mainThread) => _mainThread = mainThread;

        protected override void EnableTimer() => _timer = new Timer(_ => _mainThread.Post(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    /// <summary>The platform's system styles; the app defines its own, so there are none.</summary>
    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

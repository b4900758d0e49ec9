// Stand-in for the phone's UI thread and the Xamarin.Forms platform layer a phone head provides: one thread with
// its own SynchronizationContext runs every command, Device.BeginInvokeOnMainThread, Device.StartTimer callbacks,
// animation ticks and the continuations of the app's async code; other threads post to it. It also knows when
// the app has settled (nothing queued, no async void handler in flight, no HTTP request open).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    sealed class UiLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback callback, object state, bool timer)> queue = new Queue<(SendOrPostCallback, object, bool)>();
        readonly List<Timer> timers = new List<Timer>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Thread thread;
        TimeSpan lastActivity;
        bool running, stopped;
        int operations;

        public Action AfterEachItem;          // runs on the UI thread after every work item
        public Action<string, Exception> Crash; // an exception that escaped app code

        public UiLoop()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "phone UI thread" };
            thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, false);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
                d(state);
            else
                Invoke(() => d(state));
        }

        // async void methods started on this context: counted as work in flight.
        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            lock (gate) { lastActivity = clock.Elapsed; Monitor.PulseAll(gate); }
        }

        void Enqueue(SendOrPostCallback d, object state, bool timer)
        {
            lock (gate)
            {
                if (stopped)
                    return;
                queue.Enqueue((d, state, timer));
                if (!timer)
                    lastActivity = clock.Elapsed;
                Monitor.PulseAll(gate);
            }
        }

        // How long Invoke waits for the UI thread before it calls the app not responding.
        public TimeSpan InvokeTimeout = TimeSpan.FromSeconds(30);

        // Runs f on the UI thread as one work item and waits for it (not for what it starts).
        public T Invoke<T>(Func<T> f)
        {
            if (IsUiThread)
                return f();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                var waited = Stopwatch.StartNew();
                while (!done.Wait(100))
                {
                    lock (gate)
                        if (stopped)
                            throw new ObjectDisposedException("phone");
                    if (waited.Elapsed > InvokeTimeout)
                        throw new TimeoutException($"the UI thread has been busy for {InvokeTimeout.TotalSeconds:0} s: the app is not responding");
                }
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public void Invoke(Action a) => Invoke<object>(() => { a(); return null; });

        // Device.StartTimer: the callback runs on the UI thread every interval while it returns true. A repeating
        // timer is not counted as work in flight.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var holder = new Timer[1];
            lock (gate)
            {
                if (stopped)
                    return;
                holder[0] = new Timer(_ => Enqueue(__ =>
                {
                    bool again = false;
                    try { again = callback(); }
                    catch (Exception e) { Crash?.Invoke("timer callback", e); }
                    lock (gate)
                    {
                        if (again && !stopped)
                            holder[0].Change(interval, Timeout.InfiniteTimeSpan);
                        else
                        {
                            timers.Remove(holder[0]);
                            holder[0].Dispose();
                        }
                    }
                }, null, true), null, Timeout.Infinite, Timeout.Infinite);
                timers.Add(holder[0]);
                holder[0].Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback callback, object state, bool timer) item;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped)
                        Monitor.Wait(gate);
                    if (stopped)
                        return;
                    item = queue.Dequeue();
                    running = true;
                }
                try { item.callback(item.state); }
                catch (Exception e) { Crash?.Invoke("unhandled exception", e); }
                try { AfterEachItem?.Invoke(); }
                catch (Exception e) { Crash?.Invoke("page lifecycle", e); }
                lock (gate)
                {
                    running = false;
                    if (!item.timer)
                        lastActivity = clock.Elapsed;
                    Monitor.PulseAll(gate);
                }
            }
        }

        public enum Settled { Done, IdleCutoff, Cap, Stopped }

        // Waits (on the calling thread, not the UI thread) until the app is settled: nothing queued or running,
        // and neither an async void handler nor an HTTP request in flight (a handler that waits on the user, as
        // waitingOnUser says, does not count), for `grace`. Gives up when nothing has been queued for `idleCutoff`
        // although a handler is still in flight (one awaiting a page's close, a long Task.Delay) and no HTTP
        // request is open, or after `cap` in all.
        public Settled Settle(Func<bool> waitingOnUser, TimeSpan grace, TimeSpan idleCutoff, TimeSpan cap)
        {
            var start = clock.Elapsed;
            lock (gate)
            {
                while (!stopped)
                {
                    var now = clock.Elapsed;
                    if (queue.Count == 0 && !running)
                    {
                        var quiet = now - lastActivity;
                        bool http = HttpWatch.Open > 0 || HttpWatch.Answered.Elapsed < HttpWatch.Reading;
                        bool inFlight = (Volatile.Read(ref operations) > 0 && !waitingOnUser()) || http;
                        if (!inFlight && quiet >= grace)
                            return Settled.Done;
                        if (!http && quiet >= idleCutoff)
                            return Settled.IdleCutoff;
                    }
                    if (now - start >= cap)
                        return Settled.Cap;
                    Monitor.Wait(gate, 10);
                }
                return Settled.Stopped;
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                stopped = true;
                queue.Clear();
                foreach (var t in timers)
                    t.Dispose();
                timers.Clear();
                Monitor.PulseAll(gate);
            }
            if (!IsUiThread)
                thread.Join(2000);
        }
    }

    // Counts the HTTP requests open in this process (HttpClient's diagnostic events), so that a screen is not
    // printed while a request that the app started is still on its way.
    static class HttpWatch
    {
        static int open;
        static bool started;

        public static int Open => Volatile.Read(ref open);

        // Since the last answer came in; for a while after it the app is still reading the body and handling it.
        public static readonly Stopwatch Answered = new Stopwatch();
        public static readonly TimeSpan Reading = TimeSpan.FromMilliseconds(300);

        public static void Start()
        {
            if (started)
                return;
            started = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.Request")
                            Interlocked.Increment(ref open);
                        else if (e.Key == "System.Net.Http.Response")
                        {
                            Answered.Restart();
                            Interlocked.Decrement(ref open);
                        }
                    }), name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) => this.next = next;
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }

    // Xamarin.Forms' platform services, as the Android head would give them.
    sealed class PhonePlatform : IPlatformServices
    {
        readonly UiLoop loop;
        readonly Action<string> print;

        public PhonePlatform(UiLoop loop, Action<string> print)
        {
            this.loop = loop;
            this.print = print;
        }

        public bool IsInvokeRequired => !loop.IsUiThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 14;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var client = new System.Net.Http.HttpClient();
            var response = await client.GetAsync(uri, cancellationToken);
            return await response.Content.ReadAsStreamAsync();
        }

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("the phone host has no isolated storage");

        public void OpenUriAction(Uri uri) => print($"(the phone opens {uri})");

        public void QuitApplication() => print("(the app asked to quit)");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));
    }

    // Animation clock: ticks every 16 ms on the UI thread of the phone now running. Forms keeps one ticker per
    // process, so it is set once and follows the current loop.
    sealed class PhoneTicker : Ticker
    {
        internal static UiLoop Loop;
        static bool set;
        Timer timer;

        public static void Install()
        {
            if (set)
                return;
            set = true;
            SetDefault(new PhoneTicker());
        }

        protected override void EnableTimer()
        {
            timer?.Dispose();
            timer = new Timer(_ => Loop?.Post(__ => SendSignals(), null), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    // The screen's size as Forms asks for it: a 1080x1920 phone held upright.
    sealed class PhoneScreenInfo : DeviceInfo
    {
        public PhoneScreenInfo() => CurrentOrientation = DeviceOrientation.Portrait;
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

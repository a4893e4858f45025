// Stand-in for what Xamarin.Forms.Platform.Android gives the shared Forms code on a device:
// platform services, system resources, Application.Properties kept in a file, a UI thread,
// Appearing/Disappearing as pages are shown, and answers to page alerts. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace HeadlessForms
{
    public static class Headless
    {
        static readonly object candado = new object();

        /// <summary>The UI thread; it runs before Install, as the activity's main thread does.</summary>
        public static UiLoop Loop { get; } = new UiLoop { AfterEach = SyncPages };

        static bool instalado;

        /// <summary>File that holds Application.Properties between starts.</summary>
        public static string PropertiesPath = Path.Combine(Path.GetTempPath(), "cylaza", "properties.xml");

        /// <summary>Answers for DisplayAlert (bool), DisplayActionSheet (button text) and DisplayPromptAsync (text), in order.</summary>
        public static readonly Queue<object> Answers = new Queue<object>();

        /// <summary>What the screen showed: alerts, action sheets, prompts and opened addresses.</summary>
        public static readonly List<string> Shown = new List<string>();

        static readonly List<Page> visibles = new List<Page>();

        public static void Install(params Assembly[] aplicacion)
        {
            lock (candado)
            {
                if (instalado)
                    return;
                instalado = true;
                Device.PlatformServices = new PlatformServices();
                Device.Info = new HeadlessDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                foreach (var ensamblado in aplicacion)
                    CargaReferencias(ensamblado);
                Registrar.ExtraAssemblies = aplicacion;
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<IDeserializer, FilePropertyStore>();
                Log.Listeners.Add(new DelegateLogListener((c, m) => Console.Error.WriteLine($"[FORMS {c}] {m}")));
                MessagingCenter.Subscribe<Page, AlertArguments>(Loop, Page.AlertSignalName, (p, a) =>
                {
                    Show($"[ALERT] {a.Title}: {a.Message} [{a.Accept}/{a.Cancel}]");
                    // With no queued answer, an alert returns true, the accept choice. An alert
                    // with no Accept button returns true without taking a queued answer. A device
                    // would wait for the user's tap instead.
                    a.SetResult(a.Accept == null || Answer(true));
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Loop, Page.ActionSheetSignalName, (p, a) =>
                {
                    Show($"[ACTION SHEET] {a.Title}: {string.Join(" | ", a.Buttons)}");
                    // This defaults to the first button, else the cancel text, where a device
                    // returns what the user taps. The destructive button is neither listed nor
                    // offered here.
                    a.SetResult(Answer(a.Buttons.FirstOrDefault() ?? a.Cancel));
                });
                MessagingCenter.Subscribe<Page, PromptArguments>(Loop, Page.PromptSignalName, (p, a) =>
                {
                    Show($"[PROMPT] {a.Title}: {a.Message}");
                    // An empty queue answers with the prompt's initial value, or empty text, as if
                    // OK were tapped at once.
                    a.SetResult(Answer(a.InitialValue ?? ""));
                });
            }
        }

        static readonly HashSet<string> cargados = new HashSet<string>();

        static void CargaReferencias(Assembly ensamblado)
        {
            if (!cargados.Add(ensamblado.FullName))
                return;
            foreach (var referencia in ensamblado.GetReferencedAssemblies())
            {
                try { CargaReferencias(Assembly.Load(referencia)); }
                catch (Exception) { }
            }
        }

        static T Answer<T>(T primera)
        {
            lock (Answers)
                return Answers.Count > 0 ? (T)Answers.Dequeue() : primera;
        }

        public static void Show(string texto)
        {
            lock (Shown) Shown.Add(texto);
            Console.WriteLine(texto);
        }

        /// <summary>Loads the application on the UI thread as a device would: current application, then start.</summary>
        public static void LoadApplication(Application app)
        {
            Loop.Invoke(() =>
            {
                Application.SetCurrentApplication(app);
                app.DescendantAdded += (s, e) =>
                {
                    if (e.Element is VisualElement v)
                        v.IsPlatformEnabled = true;
                };
                app.SendStart();
                return true;
            });
        }

        public static T Run<T>(Func<T> trabajo) => Loop.Invoke(trabajo);

        /// <summary>Waits (up to the time given) until the condition, read on the UI thread, holds.</summary>
        public static bool Until(Func<bool> condicion, int milisegundos = 10000)
        {
            var limite = DateTime.UtcNow.AddMilliseconds(milisegundos);
            while (DateTime.UtcNow < limite)
            {
                if (Loop.Invoke(condicion))
                    return true;
                Thread.Sleep(25);
            }
            return false;
        }

        /// <summary>The page the user sees: the top modal page, else the main page, followed down through navigation and detail.</summary>
        public static Page VisiblePage => Run(() => Visibles().LastOrDefault());

        static List<Page> Visibles()
        {
            var lista = new List<Page>();
            var app = Application.Current;
            if (app?.MainPage == null)
                return lista;
            var raiz = app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            Agrega(raiz, lista);
            return lista;
        }

        static void Agrega(Page pagina, List<Page> lista)
        {
            if (pagina == null)
                return;
            lista.Add(pagina);
            switch (pagina)
            {
                case MasterDetailPage md:
                    Agrega(md.Master, lista);
                    Agrega(md.Detail, lista);
                    break;
                case FlyoutPage fp:
                    Agrega(fp.Flyout, lista);
                    Agrega(fp.Detail, lista);
                    break;
                case NavigationPage np:
                    Agrega(np.CurrentPage, lista);
                    break;
                case TabbedPage tp:
                    Agrega(tp.CurrentPage, lista);
                    break;
            }
        }

        /// <summary>Sends Disappearing to pages no longer shown and Appearing to pages now shown, as renderers do.</summary>
        static void SyncPages()
        {
            var ahora = Visibles();
            foreach (var p in visibles.Except(ahora).Reverse().ToList())
                p.SendDisappearing();
            foreach (var p in ahora.Except(visibles).ToList())
            {
                p.IsPlatformEnabled = true;
                p.SendAppearing();
            }
            visibles.Clear();
            visibles.AddRange(ahora);
        }

        class HeadlessDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
        {
            /// <summary>
            /// The sizes are fixed whatever the host screen: 1440 by 2560 pixels divided by the
            /// scaling factor of 4 gives the 360 by 640 scaled size.
            /// </summary>
            public override Size PixelScreenSize => new Size(1440, 2560);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 4;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class HeadlessTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
            /// <summary>
            /// This ticker never ticks, unlike the device's frame-driven one.
            /// </summary>
            public override bool SystemEnabled => false;
        }

        /// <summary>Application.Properties in one file, serialized as the device does.</summary>
        class FilePropertyStore : IDeserializer
        {
            static DataContractSerializer Serializador() => new DataContractSerializer(typeof(Dictionary<string, object>));

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                lock (candado)
                {
                    if (!File.Exists(PropertiesPath))
                        return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
                    using (var archivo = File.OpenRead(PropertiesPath))
                        return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializador().ReadObject(archivo));
                }
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                lock (candado)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(PropertiesPath));
                    using (var archivo = File.Create(PropertiesPath))
                        Serializador().WriteObject(archivo, new Dictionary<string, object>(properties));
                }
                return Task.CompletedTask;
            }
        }

        /// <summary>The app's private storage (Forms caches downloaded images there).</summary>
        class AppStore : IIsolatedStorageFile
        {
            static string Ruta(string path) => Path.Combine(Path.GetTempPath(), "cylaza", "store", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Ruta(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Ruta(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Ruta(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Ruta(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult<Stream>(new FileStream(Ruta(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Ruta(path), mode, access, share));
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Loop.IsUiThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// This is always Light, where a device follows the system's light or dark setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Loop.Post(_ => action(), null);

            public Ticker CreateTicker() => new HeadlessTicker();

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
                    case NamedSize.Title: return 24;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    default: return 14;
                }
            }

            /// <summary>
            /// Every named color gives Color.Default, and GetNativeSize always gives 100 by 20,
            /// where a device measures its real views.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var cliente = new HttpClient())
                    return new MemoryStream(await cliente.GetByteArrayAsync(uri, cancellationToken));
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

            /// <summary>
            /// Opening an address and quitting only record a line in Shown: nothing opens, and the
            /// app keeps running.
            /// </summary>
            public void OpenUriAction(Uri uri) => Show("[OPEN] " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer reloj = null;
                reloj = new Timer(_ => Loop.Post(__ =>
                {
                    if (!callback())
                        reloj.Dispose();
                }, null), null, interval, interval);
            }

            public void QuitApplication() => Show("[QUIT]");

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(100, 20));
        }
    }
}

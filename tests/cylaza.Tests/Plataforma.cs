using System;
using System.IO;
using System.Linq;
using cylaza.Droid;
using HeadlessForms;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cylaza.Tests
{
    [CollectionDefinition("app")]
    public class AppCollection { }

    /// <summary>The phone (the Android stand-in with its headless Forms platform) and the server stand-in, shared by the tests.</summary>
    public static class Plataforma
    {
        static WebApplication servidor;

        /// <summary>A free port of this machine for the server stand-in, so test runs don't collide.</summary>
        public static readonly int Puerto = PuertoLibre();

        static int PuertoLibre()
        {
            var escucha = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            escucha.Start();
            var puerto = ((System.Net.IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        static Plataforma()
        {
            // The app reads its server addresses once, from App.xaml's resources: here they point at this run's port.
            Headless.Install(typeof(MainActivity).Assembly);
            var url = $"http://127.0.0.1:{Puerto}";
            Headless.Run(() =>
            {
                var app = new Xamarin.Forms.Application();
                app.Resources["ServiceUrl"] = url;
                app.Resources["ServiceUrlVersionApp"] = url + "/version";
                app.Resources["ConsejosFeed"] = url + "/consejos.rss";
                return cylaza.Constants.EndPoints.ORQUESTADOR_ENDPOINT + cylaza.Network.NetworkManager.network_url;
            });
        }

        /// <summary>A bare Forms application with the resources the framework reads.</summary>
        public static void Aplicacion()
        {
            Headless.Install(typeof(LorvoNo.Services.Remote.RemoteService).Assembly);
            Headless.Run(() =>
            {
                var app = new Xamarin.Forms.Application();
                app.Resources["Version"] = "1.0";
                return app;
            });
        }

        public static void SinConexion(bool sinConexion) => Plugin.Connectivity.CrossConnectivity.IsConnectedOverride = sinConexion ? false : (bool?)null;

        /// <summary>The server stand-in's state in memory (lock it to read or change it).</summary>
        public static System.Text.Json.Nodes.JsonObject Estado =>
            (System.Text.Json.Nodes.JsonObject)typeof(Program).GetField("Estado", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

        /// <summary>
        /// From now on a gateway answers these endpoints of the server with its own HTML page, which
        /// the app can't read (as on a network whose portal or proxy answers instead of the server).
        /// </summary>
        public static void Cae(params string[] endpoints)
        {
            lock (Estado) Program.Caidos.UnionWith(endpoints);
        }

        /// <summary>Waits until the busy indicator of the view model is off.</summary>
        public static void Libre(LorvoNo.ViewModels.Base.ViewModelBase vm) => Assert.True(Headless.Until(() => !vm.IsBusy), "ocupado: " + Dialogos);

        /// <summary>The server stand-in on 127.0.0.1:5180, started again with the seed's state.</summary>
        public static void Servidor()
        {
            servidor?.StopAsync().Wait();
            servidor = Program.Inicia("--urls", $"http://127.0.0.1:{Puerto}");
        }

        /// <summary>
        /// Taps the app icon (or a notification) on a phone with nothing stored, or, when
        /// <paramref name="reinicio"/> is set, on the same phone with what the last run stored;
        /// the user grants the permissions asked for unless <paramref name="concede"/> is false.
        /// </summary>
        public static MainActivity Inicia(bool reinicio = false, string title = null, string txt = null, bool concede = true)
        {
            if (!reinicio)
            {
                var carpeta = Path.Combine(Path.GetTempPath(), "cylaza-tests", Guid.NewGuid().ToString("N"));
                Headless.PropertiesPath = Path.Combine(carpeta, "properties.xml");
                Xamarin.Essentials.SecureStorage.FilePath = Path.Combine(carpeta, "securestorage.json");
            }
            lock (Headless.Shown) Headless.Shown.Clear();
            Acr.UserDialogs.UserDialogs.Shown.Clear();
            lock (Headless.Answers) Headless.Answers.Clear();
            Acr.UserDialogs.UserDialogs.ConfirmAnswers.Clear();
            Acr.UserDialogs.UserDialogs.ActionSheetAnswers.Clear();
            return Lanzador.Inicia(title, txt, concede);
        }

        public static Page Pagina => Headless.VisiblePage;

        /// <summary>Answers of the next dialogs (confirm: bool, action sheet: button text), in order.</summary>
        public static void Responde(params object[] respuestas)
        {
            foreach (var r in respuestas)
            {
                if (r is bool b) Acr.UserDialogs.UserDialogs.ConfirmAnswers.Enqueue(b);
                else Acr.UserDialogs.UserDialogs.ActionSheetAnswers.Enqueue((string)r);
            }
        }

        /// <summary>Every dialog shown since the app started (alerts, confirms, action sheets).</summary>
        public static string Dialogos => string.Join("\n", Acr.UserDialogs.UserDialogs.Shown) + string.Join("\n", Headless.Shown);

        /// <summary>Starts the app on a new phone and signs in with e-mail and PIN through the login page.</summary>
        public static void IniciaSesion(string correo, string pin, bool concede = true)
        {
            Inicia(concede: concede);
            var login = Vm<cylaza.ViewModels.LoginViewModel>();
            Headless.Run(() => { login.Email = correo; login.Pin = pin; return 0; });
            Ejecuta(login.EntrarCommand);
            Assert.True(Headless.Until(() => Xamarin.Forms.Application.Current.MainPage is cylaza.Views.MainPage), Dialogos);
        }

        /// <summary>Taps the side-menu item that opens the given action, as the user does.</summary>
        public static void Menu(string accion)
        {
            Assert.True(Headless.Until(() => Xamarin.Forms.Application.Current.MainPage is cylaza.Views.MainPage));
            var menu = Headless.Run(() => (cylaza.ViewModels.MenuViewModel)((NavigationPage)((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Master).CurrentPage.BindingContext);
            Ejecuta(menu.PresentaCommand, menu._allMenuItems.First(i => i.Action == accion));
        }

        /// <summary>Waits until the page shown is of type T and returns it.</summary>
        public static T Espera<T>() where T : Page
        {
            Assert.True(Headless.Until(() => Headless.VisiblePage is T), $"Se esperaba {typeof(T).Name} y se ve {Headless.VisiblePage?.GetType().Name}");
            return (T)Headless.VisiblePage;
        }

        /// <summary>The view model of the page shown, once it is of type T.</summary>
        public static TVm Vm<TVm>() where TVm : class
        {
            Assert.True(Headless.Until(() => Headless.VisiblePage?.BindingContext is TVm), $"Se esperaba {typeof(TVm).Name} y se ve {Headless.VisiblePage?.BindingContext?.GetType().Name}");
            return (TVm)Headless.VisiblePage.BindingContext;
        }

        /// <summary>The phone's back button.</summary>
        public static void Atras() => Headless.Run(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());

        /// <summary>Runs a command of the view model on the UI thread, as a tap does.</summary>
        public static void Ejecuta(System.Windows.Input.ICommand comando, object parametro = null) =>
            Headless.Run(() => { comando.Execute(parametro); return 0; });
    }
}

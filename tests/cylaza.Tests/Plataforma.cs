using System;
using System.IO;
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

        /// <summary>The server stand-in on 127.0.0.1:5180, started again with the seed's state.</summary>
        public static void Servidor()
        {
            servidor?.StopAsync().Wait();
            servidor = Program.Inicia();
        }

        /// <summary>
        /// Taps the app icon (or a notification) on a phone with nothing stored, or, when
        /// <paramref name="reinicio"/> is set, on the same phone with what the last run stored.
        /// </summary>
        public static MainActivity Inicia(bool reinicio = false, string title = null, string txt = null)
        {
            if (!reinicio)
            {
                var carpeta = Path.Combine(Path.GetTempPath(), "cylaza-tests", Guid.NewGuid().ToString("N"));
                Headless.PropertiesPath = Path.Combine(carpeta, "properties.xml");
                Xamarin.Essentials.SecureStorage.FilePath = Path.Combine(carpeta, "securestorage.json");
            }
            lock (Headless.Shown) Headless.Shown.Clear();
            Acr.UserDialogs.UserDialogs.Shown.Clear();
            return Lanzador.Inicia(title, txt);
        }

        public static Page Pagina => Headless.VisiblePage;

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

        /// <summary>Runs a command of the view model on the UI thread, as a tap does.</summary>
        public static void Ejecuta(System.Windows.Input.ICommand comando, object parametro = null) =>
            Headless.Run(() => { comando.Execute(parametro); return 0; });
    }
}

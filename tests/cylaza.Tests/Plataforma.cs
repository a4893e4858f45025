using HeadlessForms;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cylaza.Tests
{
    [CollectionDefinition("app")]
    public class AppCollection { }

    /// <summary>The headless Forms platform of the Android stand-in, shared by the tests.</summary>
    public static class Plataforma
    {
        /// <summary>A bare Forms application with the resources the framework reads.</summary>
        public static void Aplicacion()
        {
            Headless.Install(typeof(LorvoNo.Services.Remote.RemoteService).Assembly);
            Headless.Run(() =>
            {
                var app = new Application();
                app.Resources["Version"] = "1.0";
                return app;
            });
        }

        public static void SinConexion(bool sinConexion) => Plugin.Connectivity.CrossConnectivity.IsConnectedOverride = sinConexion ? false : (bool?)null;
    }
}

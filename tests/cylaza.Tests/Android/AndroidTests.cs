/*
 * Drives the Android head of the app through Plataforma and Headless to check push notifications,
 * the Firebase token's trip to the server, the location prompt in front of the map and the Android
 * settings service. All tests sit in the "app" collection, so xUnit runs them one at a time over
 * the same static state, such as NotificationManager.Shown, FirebaseInstanceId.Instance,
 * Launcher's lists and CrossGeolocator.DevicePosition. UI work goes through Headless.Run.
 * Conditions the app reaches later are polled with Headless.Until and asserted true, usually with
 * Plataforma.Dialogos as the failure message.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using cylaza.Droid;
using cylaza.Services.Settings;
using cylaza.Services.Storage;
using cylaza.ViewModels;
using cylaza.Views;
using Firebase.Iid;
using Firebase.Messaging;
using HeadlessForms;
using LorvoNo.Services.Container;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xunit;

namespace cylaza.Tests.AndroidHead
{
    [Collection("app")]
    public class AndroidTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test method, so Plataforma.Servidor() runs before
        /// each test.
        /// </summary>
        public AndroidTests() => Plataforma.Servidor();

        /// <summary>
        /// Reads an Application.Properties value on the UI side; a missing key gives null, so the
        /// "is false" and Equal(true, …) checks below hold only once the key is stored as a bool.
        /// </summary>
        static object Propiedad(string clave) => Headless.Run(() => Xamarin.Forms.Application.Current.Properties.TryGetValue(clave, out var v) ? v : null);

        [Fact]
        public void A_push_message_is_posted_on_the_apps_channel_with_what_its_tap_opens()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // This message has both a data part (title and txt) and a notification part; the
            // second message below has the data part only.
            var mensaje = new RemoteMessage("GENERAL", new Dictionary<string, string> { ["title"] = "Aviso", ["txt"] = "Tu cita es mañana" }, new RemoteMessage.Notification("Aviso", "Tu cita es mañana"));
            Headless.Run(() => { new MyFirebaseMessagingService().OnMessageReceived(mensaje); return 0; });

            // Posted only on a channel MainActivity created (the stand-in drops it otherwise).
            Notification aviso = null;
            // Searches the shown notifications under their lock for the one whose tap intent
            // carries this txt extra; Until retries while none matches, and the match is kept in
            // aviso for the next assert.
            Assert.True(Headless.Until(() => { lock (NotificationManager.Shown) return (aviso = NotificationManager.Shown.LastOrDefault(n => n.ContentIntent.Intent.GetStringExtra("txt") == "Tu cita es mañana")) != null; }));
            // The notification must sit on the CYLAZA channel, and its tap intent must target
            // MainActivity and carry the title extra as well.
            Assert.Equal(("CYLAZA", "Aviso", typeof(MainActivity)), (aviso.ChannelId, aviso.ContentIntent.Intent.GetStringExtra("title"), aviso.ContentIntent.Intent.Component));

            // A message with a data part only is shown from its data.
            var datos = new RemoteMessage("GENERAL", new Dictionary<string, string> { ["title"] = "Recordatorio", ["txt"] = "Califica tu visita" }, null);
            Headless.Run(() => { new MyFirebaseMessagingService().OnMessageReceived(datos); return 0; });
            // This time the match is by the notification's Text, and its Title must come from the
            // data's title.
            Assert.True(Headless.Until(() => { lock (NotificationManager.Shown) return (aviso = NotificationManager.Shown.LastOrDefault(n => n.Text == "Califica tu visita")) != null; }), Plataforma.Dialogos);
            Assert.Equal("Recordatorio", aviso.Title);
        }

        /// <summary>
        /// Single-membership lookup in the server state: First throws if no membership has this
        /// idSocio, and a missing TokenFB gives null rather than throwing.
        /// </summary>
        static string TokenEnServidor(int idSocio)
        {
            var estado = Plataforma.Estado;
            lock (estado) return estado["membresias"].AsArray().First(m => (int)m["idSocio"] == idSocio)["TokenFB"]?.ToString();
        }

        [Fact]
        public async System.Threading.Tasks.Task A_refreshed_token_reaches_the_server_at_the_next_sign_in()
        {
            Plataforma.Inicia();
            FirebaseInstanceId.Instance.Token = "token-a";
            new MyFirebaseIIDService().OnTokenRefresh();
            // A later refresh with an empty token must not replace the stored one: secure storage
            // still holds token-a afterwards.
            FirebaseInstanceId.Instance.Token = "";
            new MyFirebaseIIDService().OnTokenRefresh();
            Assert.Equal("token-a", await Xamarin.Essentials.SecureStorage.GetAsync("tokenFB"));
            // A token refresh also leaves the app subscribed to both topics.
            Assert.Contains("GENERAL", FirebaseMessaging.Topics);
            Assert.Contains("EJEMPLO", FirebaseMessaging.Topics);

            Entra("ana.garcia@correo.example", "1234");
            // The token stored before any sign-in reaches the server only once a sign-in has
            // completed.
            Assert.True(Headless.Until(() => TokenEnServidor(5001) == "token-a"));

            // Refreshed to B; signed out and in again: the server gets B and the membership is stored.
            FirebaseInstanceId.Instance.Token = "token-b";
            new MyFirebaseIIDService().OnTokenRefresh();
            Plataforma.Responde(true);
            Plataforma.Menu("salir");
            Entra("ana.garcia@correo.example", "1234");
            Plataforma.Espera<MembresiaPage>();
            // TokenEnServidor is passed as the message, so a failure shows the token the server
            // holds instead.
            Assert.True(Headless.Until(() => TokenEnServidor(5001) == "token-b"), TokenEnServidor(5001));
            // The stored current membership is read through the container on the UI side; ?. gives
            // null when none is stored, so the assert fails instead of throwing.
            Assert.Equal("0738041600001001", Headless.Run(() => ContainerService.Resolve<IStorageService>().MembresiaActual()?.NO_TARJETA));
        }

        /// <summary>
        /// Types the credentials into the LoginViewModel on the UI side, runs its Entrar command
        /// and waits until a MainPage replaces the login page.
        /// </summary>
        static void Entra(string correo, string pin)
        {
            var login = Plataforma.Vm<LoginViewModel>();
            Headless.Run(() => { login.Email = correo; login.Pin = pin; return 0; });
            Plataforma.Ejecuta(login.EntrarCommand);
            Assert.True(Headless.Until(() => Xamarin.Forms.Application.Current.MainPage is MainPage), Plataforma.Dialogos);
        }

        /// <summary>The user answers the permission request of the map's prompt.</summary>
        static void RespondeUbicacion(bool concede)
        {
            // RequestedPermissions is polled until the activity has been asked for a permission;
            // only then is the answer given through Lanzador.
            var actividad = CrossCurrentActivity.Current.Activity;
            Assert.True(Headless.Until(() => actividad.RequestedPermissions != null), Plataforma.Dialogos);
            Lanzador.Responde(actividad, concede);
        }

        [Fact]
        public void Location_refused_at_start_and_at_the_maps_prompt_sends_a_member_to_the_membership_and_a_guest_to_the_guest_page()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234", concede: false);
            // Propiedad returns object, so "is false" matches only a stored bool false.
            Assert.True(Headless.Until(() => Propiedad("LocationGranted") is false));
            Plataforma.Menu("red");
            Plataforma.Espera<RedPage>();
            RespondeUbicacion(false);
            Plataforma.Espera<MembresiaPage>();

            // The second half starts the app again without signing in and goes to the map as a
            // guest, through sign-up option 5.
            Plataforma.Inicia(concede: false);
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, "5");
            Plataforma.Espera<RedPage>();
            RespondeUbicacion(false);
            Plataforma.Espera<InvitadoPage>();
        }

        [Fact]
        public void Location_refused_at_start_and_granted_at_the_maps_prompt_shows_the_map_with_its_pins()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234", concede: false);
            // The geolocator reports this position while the test runs; the finally sets it back
            // to null so later tests get no device position.
            Plugin.Geolocator.CrossGeolocator.DevicePosition = new Plugin.Geolocator.Abstractions.Position(19.434, -99.137);
            try
            {
                Plataforma.Menu("red");
                RespondeUbicacion(true);
                var red = Plataforma.Espera<RedPage>();
                // The map is the first child of the ContentMap layout; the test waits until it has
                // at least one pin.
                Assert.True(Headless.Until(() => ((Xamarin.Forms.Maps.Map)((StackLayout)red.FindByName("ContentMap")).Children[0]).Pins.Count > 0), Plataforma.Dialogos);
                // Equal(true, …) compares with the boxed property, so the grant must be stored as
                // a bool true.
                Assert.Equal(true, Propiedad("LocationGranted"));
            }
            finally { Plugin.Geolocator.CrossGeolocator.DevicePosition = null; }
        }

        [Fact]
        public void The_settings_service_is_the_Android_one_and_opens_the_settings_screens()
        {
            Plataforma.Inicia();
            var ajustes = Headless.Run(() => DependencyService.Get<ISettingsService>());
            // DependencyService must hand out the Android implementation, resolved on the UI side.
            Assert.IsType<SettingsServiceAndroid>(ajustes);

            Headless.Run(() => { ajustes.OpenGPSSettings(); return 0; });
            // Opening the GPS settings is seen only as the "[START] …" line it leaves in
            // Plataforma.Dialogos.
            Assert.Contains("[START] android.settings.LOCATION_SOURCE_SETTINGS", Plataforma.Dialogos);
        }
    }
}

/*
 * Drives the information screens of the headless app against the test server: emergency and doctor
 * calls that need the terms accepted, contact pages that call numbers and open links in WebPage,
 * the tutorial video, the health tips feed and stored push notifications. Each test logs in, opens
 * a menu entry with Plataforma.Menu and takes its view model with Plataforma.Vm. Bound state is
 * read and written through Headless.Run, and results are awaited with Headless.Until because
 * commands finish asynchronously. Opened URIs and dialogs are checked in the recorded text of
 * Plataforma.Dialogos and Headless.Shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using cylaza.Droid;
using cylaza.Network;
using cylaza.ViewModels;
using cylaza.Views;
using Firebase.Messaging;
using HeadlessForms;
using Xamarin.Forms;
using Xunit;

namespace cylaza.Tests.Informacion
{
    [Collection("app")]
    public class InformacionTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the test server is set up before every
        /// test.
        /// </summary>
        public InformacionTests() => Plataforma.Servidor();

        /// <summary>
        /// Headless.Shown is shared with the running app, so it is read under its lock; an opened
        /// URI is recorded with an "[OPEN] " prefix.
        /// </summary>
        static bool Abierto(string uri) => Headless.Until(() => { lock (Headless.Shown) return Headless.Shown.Contains("[OPEN] " + uri); });

        /// <summary>The web page shown and the address its WebView loads.</summary>
        static string Web()
        {
            // Waits for WebPage to be shown, then for its WebView to hold a URL source, and reads
            // that URL on the UI side.
            var web = Plataforma.Espera<WebPage>();
            Assert.True(Headless.Until(() => web.FindByName<WebView>("webViewControl").Source is UrlWebViewSource));
            return Headless.Run(() => ((UrlWebViewSource)web.FindByName<WebView>("webViewControl").Source).Url);
        }

        [Fact]
        public void Emergency_and_doctor_call_once_the_terms_are_accepted_and_a_refusal_is_kept()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("emergencia");
            var emergencia = Plataforma.Vm<EmergenciaViewModel>();
            // Refusing the terms must open no tel: URI and leave Acepta false; the same command
            // with a yes answer then opens the dialer and sets Acepta.
            Plataforma.Responde(false);
            Plataforma.Ejecuta(emergencia.LlamaCommand);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("¿Acepta términos y condiciones?")), Plataforma.Dialogos);
            Assert.DoesNotContain("[OPEN] tel:", Plataforma.Dialogos);
            Assert.False(emergencia.Acepta);

            Plataforma.Responde(true);
            Plataforma.Ejecuta(emergencia.LlamaCommand);
            Assert.True(Abierto("tel:5550000001"), Plataforma.Dialogos);
            Assert.True(emergencia.Acepta);

            Plataforma.Menu("medico");
            var medico = Plataforma.Vm<MedicoViewModel>();
            // The answer for the next confirmation is set before each call, so a terms question on
            // the doctor page does not block the test.
            Plataforma.Responde(true);
            Plataforma.Ejecuta(medico.LlamaCommand);
            Assert.True(Abierto("tel:5550100200"), Plataforma.Dialogos);
        }

        [Fact]
        public void Contact_pages_call_their_numbers_and_open_their_links_in_the_web_page()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // Runs the page's LlamaCommand, found by reflection, and expects its tel: URI; pages
            // with a UrlCommand then run it with parametro and must show direccion in WebPage.
            void Pagina<TVm>(string accion, string tel, ICommand url = null, string parametro = null, string direccion = null) where TVm : class
            {
                Plataforma.Menu(accion);
                var vm = Plataforma.Vm<TVm>();
                Plataforma.Ejecuta((ICommand)typeof(TVm).GetProperty("LlamaCommand").GetValue(vm));
                Assert.True(Abierto("tel:" + tel), accion + ": " + Plataforma.Dialogos);
                var enlace = (ICommand)typeof(TVm).GetProperty("UrlCommand")?.GetValue(vm);
                // GetProperty gives null when the view model has no UrlCommand, and ?. turns that
                // into a null command, ending the check after the call.
                if (enlace == null) return;
                Plataforma.Ejecuta(enlace, parametro);
                Assert.Equal(direccion, Web());
            }
            Pagina<VideoViewModel>("video", "5550000002", direccion: "https://clicktodoc.mx");
            Pagina<FarmaViewModel>("farmaleal", "5550000003", direccion: "https://farmacia.example/");
            Pagina<AgendaCitaViewModel>("agenda_cita", "5550000000");
            Pagina<GarantiaViewModel>("garantia", "5550100400");
            // Only this page takes its link as the command parameter; the others are run with null
            // and still must load their own address.
            Pagina<NosotrosViewModel>("nosotros", "5550100000", parametro: "http://www.cylaza.example", direccion: "http://www.cylaza.example");
            Pagina<SinInternetViewModel>("sin_interenet", "5550000001");
        }

        [Fact]
        public void The_tutorial_shows_its_video_on_request()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("tutorial");
            var tutorial = Plataforma.Vm<TutorialViewModel>();
            // The WebView is looked up once and kept, so the command must make this same view
            // visible rather than put in a new one.
            var video = Headless.Run(() => Plataforma.Pagina.FindByName<WebView>("webView"));
            Assert.False(Headless.Run(() => video.IsVisible));
            Plataforma.Ejecuta(tutorial.VideoCommand);
            Assert.True(Headless.Until(() => video.IsVisible));
        }

        [Fact]
        public void Health_tips_are_listed_from_the_feed_newest_first_and_one_opens_in_the_web_page()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("consejosvideos");
            var tips = Plataforma.Vm<TipsViewModel>();
            // FeedList is null until the feed has loaded, hence the ?.; four entries are expected
            // with the newest first.
            Assert.True(Headless.Until(() => tips.FeedList?.Count == 4), Plataforma.Dialogos);
            Assert.Equal("Duerme bien", tips.FeedList[0].title);

            // Setting SelectedItem on the UI side is what opens a tip; the second entry's link
            // must reach WebPage.
            Headless.Run(() => tips.SelectedItem = tips.FeedList[1]);
            Assert.Equal("https://www.cylaza.example/consejos/caminar", Web());
        }

        [Fact]
        public void Without_reaching_the_feed_the_error_is_reported_and_the_tips_list_stays_empty_with_no_message()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // The feed URL and the console writer are saved so finally can restore both for later
            // tests.
            var (feed, consola, salida) = (NetworkManager.network_url, System.Console.Out, new System.IO.StringWriter());
            // Nothing listens on loopback port 1, so the download fails.
            NetworkManager.network_url = "http://127.0.0.1:1/consejos.rss";
            // The writer is synchronized because the app writes to the console from its own work
            // while the test reads it.
            System.Console.SetOut(System.IO.TextWriter.Synchronized(salida));
            try
            {
                Plataforma.Menu("consejosvideos");
                var tips = Plataforma.Vm<TipsViewModel>();
                // The failed download goes to App Center (the stand-in prints it).
                Assert.True(Headless.Until(() => salida.ToString().Contains("[CRASH] System.Net.Http.HttpRequestException")));
                // A failed download leaves FeedList null rather than empty and raises no dialog.
                Assert.Null(tips.FeedList);
                Assert.Empty(Acr.UserDialogs.UserDialogs.Shown);
            }
            finally { NetworkManager.network_url = feed; System.Console.SetOut(consola); }
        }

        [Fact]
        public void Received_notifications_are_listed_as_stored_and_one_opens_in_detail_and_back_to_the_list()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // Each message goes through the Firebase messaging service on the UI side, in the
            // order the list is later expected to show.
            foreach (var (titulo, texto) in new[] { ("Cita", "Tu cita es mañana"), ("Promoción", "20% en laboratorios") })
                Headless.Run(() => { new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("fcm",
                    new Dictionary<string, string> { ["title"] = titulo, ["txt"] = texto }, new RemoteMessage.Notification(titulo, texto))); return 0; });

            Plataforma.Menu("notificaciones");
            var lista = Plataforma.Vm<NotificacionesViewModel>();
            // Reads titles from the ListView now on screen, not from the view model, so the check
            // covers what the page binds; it is called again after navigation to see the current
            // page.
            string[] Titulos() => Headless.Run(() => ((ListView)((ContentPage)Plataforma.Pagina).Content).ItemsSource.Cast<cylaza.Model.Notificacion>().Select(n => n.title).ToArray());
            Assert.Equal(new[] { "Cita", "Promoción" }, Titulos());
            // Notificaciones[1] is the second message, whose text the detail must show.
            Plataforma.Ejecuta(lista.DetalleNotificacionCommand, lista.Notificaciones[1]);
            var detalle = Plataforma.Espera<DetalleNotificacionPage>();
            Assert.Equal("20% en laboratorios", Headless.Run(() => ((DetalleNotificacionViewModel)detalle.BindingContext).Notificacion?.txt));

            // Back: the list again, with both.
            Plataforma.Atras();
            Plataforma.Espera<NotificacionesPage>();
            Assert.Equal(new[] { "Cita", "Promoción" }, Titulos());
        }
    }
}

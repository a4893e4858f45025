/*
 * Checks how the app starts: a first start shows the login page, a restart after sign-in returns
 * to the membership page inside a MainPage whose master holds the menu, and a restart carrying a
 * notification's title and txt opens that notification's detail page above the member's first
 * screen. Each test starts from Plataforma.Servidor() in the shared "app" collection.
 */
using cylaza.Services.Storage;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using Xamarin.Forms;
using Xunit;

namespace cylaza.Tests.App
{
    [Collection("app")]
    public class InicioTests
    {
        public InicioTests() => Plataforma.Servidor();

        [Fact]
        public void First_start_shows_the_login_page()
        {
            Plataforma.Inicia();
            Plataforma.Espera<LoginPage>();
        }

        // The membership is kept in Application.Properties: the restart reads it back.
        [Fact]
        public void A_stored_membership_survives_a_restart_and_opens_the_main_page_with_the_menu()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Espera<MembresiaPage>();
            Plataforma.Inicia(reinicio: true);

            Plataforma.Espera<MembresiaPage>();
            var main = Assert.IsType<MainPage>(Headless.Run(() => Xamarin.Forms.Application.Current.MainPage));
            // The master is a NavigationPage, and its current page must be the menu.
            Assert.IsType<MenuPage>(Headless.Run(() => ((NavigationPage)main.Master).CurrentPage));
        }

        [Fact]
        public void A_tapped_notification_opens_the_app_on_that_notification()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Espera<MembresiaPage>();
            // The restart carries a notification's title and txt, the two values the detail page
            // shows.
            Plataforma.Inicia(reinicio: true, title: "Aviso", txt: "Tu cita es mañana");

            var detalle = Plataforma.Espera<DetalleNotificacionPage>();
            var notificacion = Headless.Run(() => ((cylaza.ViewModels.DetalleNotificacionViewModel)detalle.BindingContext).Notificacion);
            Assert.Equal(("Aviso", "Tu cita es mañana"), (notificacion.title, notificacion.txt));
            // After the notification opens, the storage service reports a notification through
            // HayNotificacion.
            Assert.True(Headless.Run(() => ContainerService.Resolve<IStorageService>().HayNotificacion()));

            // Back: the member's first screen, under it.
            Plataforma.Atras();
            // Going back must land on the member's membership page, checked by its title.
            Assert.Equal("Mi membresía", Plataforma.Espera<MembresiaPage>().Title);
        }
    }
}

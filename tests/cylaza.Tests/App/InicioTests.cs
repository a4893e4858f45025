using System.Linq;
using cylaza.Model;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace cylaza.Tests.App
{
    [Collection("app")]
    public class InicioTests
    {
        public InicioTests() => Plataforma.Servidor();

        /// <summary>Stores Ana's membership as a sign-in would, then closes the app.</summary>
        static void GuardaMembresia()
        {
            Plataforma.Inicia();
            Plataforma.Espera<LoginPage>();
            Headless.RunAsync(async () =>
            {
                var respuesta = await new OrquestadorServices().Login(new LoginData { Email = "ana.garcia@correo.example", Pin = "81dc9bdb52d04dc20036dbd8313ed055", idAplicacion = 2 });
                var membresia = JsonConvert.DeserializeObject<Membresia>(((OrquestadorResponse)respuesta.Datos).mensaje);
                await ContainerService.Resolve<IStorageService>().GuardaMembresiaActualAsync(membresia);
            }).Wait();
        }

        [Fact]
        public void First_start_shows_the_login_page()
        {
            Plataforma.Inicia();
            Plataforma.Espera<LoginPage>();
        }

        [Fact]
        public void With_a_stored_membership_the_main_page_opens_with_the_menu_and_the_membership()
        {
            GuardaMembresia();
            Plataforma.Inicia(reinicio: true);

            Plataforma.Espera<MembresiaPage>();
            var main = Assert.IsType<MainPage>(Headless.Run(() => Xamarin.Forms.Application.Current.MainPage));
            Assert.IsType<MenuPage>(Headless.Run(() => ((NavigationPage)main.Master).CurrentPage));
        }

        [Fact]
        public void A_tapped_notification_opens_the_app_on_that_notification()
        {
            GuardaMembresia();
            Plataforma.Inicia(reinicio: true, title: "Aviso", txt: "Tu cita es mañana");

            var detalle = Plataforma.Espera<DetalleNotificacionPage>();
            var notificacion = Headless.Run(() => ((cylaza.ViewModels.DetalleNotificacionViewModel)detalle.BindingContext).Notificacion);
            Assert.Equal(("Aviso", "Tu cita es mañana"), (notificacion.title, notificacion.txt));
            Assert.True(Headless.Run(() => ContainerService.Resolve<IStorageService>().HayNotificacion()));
        }

        [Fact]
        public void Application_properties_survive_a_restart()
        {
            Plataforma.Inicia();
            Plataforma.Espera<LoginPage>();
            Headless.RunAsync(async () =>
            {
                Xamarin.Forms.Application.Current.Properties["clave"] = "valor";
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
            }).Wait();

            Plataforma.Inicia(reinicio: true);
            Plataforma.Espera<LoginPage>();
            Assert.Equal("valor", Headless.Run(() => Xamarin.Forms.Application.Current.Properties["clave"]));
        }
    }
}

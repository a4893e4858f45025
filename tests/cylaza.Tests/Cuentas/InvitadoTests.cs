/*
 * Drives the app as a guest. Option "5" of the registration menu lands on the network page with a
 * membership flagged as guest, and secured items then route to the guest screen. A menu item and a
 * direct navigation action are both checked, the latter entering through the navigation service.
 */
using cylaza.Services.Storage;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using LorvoNo.Services.Navigation;
using Xunit;

namespace cylaza.Tests.Cuentas
{
    [Collection("app")]
    public class InvitadoTests
    {
        public InvitadoTests() => Plataforma.Servidor();

        [Fact]
        public void A_guest_sees_the_network_and_the_guest_screen_for_secured_items()
        {
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, "5");
            Plataforma.Espera<RedPage>();
            Assert.True(Headless.Run(() => ContainerService.Resolve<IStorageService>().MembresiaActual().Invitado));

            Plataforma.Menu("emergencia");
            Plataforma.Ejecuta(Plataforma.Vm<InvitadoViewModel>().ComprarCommand);
            Plataforma.Espera<RegistroMembresiaPage>();

            // As ResultadosBusquedaViewModel does for a guest.
            Headless.Run(() => ContainerService.Resolve<INavigationService>().ProcessAction("invitadoB"));
            // The returned view model is discarded; reaching it is the assertion.
            Plataforma.Vm<InvitadoViewModel>();
        }
    }
}

/*
 * Signs in through the login form with three accounts in order. A wrong PIN must raise a dialog
 * containing "inválidos". An expired membership must raise one containing "venc" while the login
 * page stays current. A beneficiary must reach the membership page holding its own card number.
 */
using cylaza.Services.Storage;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using Xunit;

namespace cylaza.Tests.Cuentas
{
    [Collection("app")]
    public class LoginTests
    {
        public LoginTests() => Plataforma.Servidor();

        static void Entra(string correo, string pin)
        {
            var login = Plataforma.Vm<LoginViewModel>();
            // Both fields are set inside one Headless.Run, whose delegate must return a value,
            // hence the dummy return 0; the command runs only after both are in place.
            Headless.Run(() => { login.Email = correo; login.Pin = pin; return 0; });
            Plataforma.Ejecuta(login.EntrarCommand);
        }

        [Fact]
        public void Email_and_PIN_open_the_main_page_for_a_beneficiary_and_a_wrong_PIN_or_an_expired_membership_are_told()
        {
            Plataforma.Inicia();
            Entra("ana.garcia@correo.example", "9999");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("inválidos")), Plataforma.Dialogos);
            Entra("rosa.martinez@correo.example", "4321");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("venc")), Plataforma.Dialogos);
            Assert.IsType<LoginPage>(Plataforma.Pagina);

            // A beneficiary signs in too (holders sign in in every other test).
            Entra("diego.garcia@correo.example", "2468");
            Plataforma.Espera<MembresiaPage>();
            Assert.Equal("0738041600001004", Headless.Run(() => ContainerService.Resolve<IStorageService>().MembresiaActual().NO_TARJETA));
        }
    }
}

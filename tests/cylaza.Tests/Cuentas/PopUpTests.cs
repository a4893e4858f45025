/*
 * Opens the generic popup from the login page and checks its question, title and button texts, and
 * that cancel is visible. It then answers with "false" and expects the login page again.
 */
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using Xunit;

namespace cylaza.Tests.Cuentas
{
    [Collection("app")]
    public class PopUpTests
    {
        public PopUpTests() => Plataforma.Servidor();

        [Fact]
        public void The_login_popup_shows_its_question_and_closes()
        {
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().PopUp);
            var popup = Plataforma.Vm<PopUpGenericoViewModel>();
            Assert.True(Headless.Until(() => popup.Messagge == "¿Desea facturar?"));
            Assert.Equal(("Atención", "Si", "Despues", true), (popup.TitlePopUp, popup.TxtButtonSuccess, popup.TxtButtonCancel, popup.IsVisibleButtonCancel));

            Plataforma.Ejecuta(popup.Avanzar, "false");
            Plataforma.Espera<LoginPage>();
        }
    }
}

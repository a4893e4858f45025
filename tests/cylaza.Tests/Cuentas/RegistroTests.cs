/*
 * Covers three ways to become a member. The quick form on the login page must refuse until terms
 * are accepted. The full form from option "3" must reject an e-mail already registered, then let
 * the new member sign in. Option "2" enters by membership number alone. A further test calls
 * Cae("ValidaCorreo") and expects a failure dialog and a freed form. Tarjeta reads the current
 * membership's card number to prove which member ended up signed in.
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
    public class RegistroTests
    {
        public RegistroTests() => Plataforma.Servidor();

        static string Tarjeta() => Headless.Run(() => ContainerService.Resolve<IStorageService>().MembresiaActual().NO_TARJETA);

        /// <summary>
        /// Polls until the dialog log contains the text, passing the whole log as the failure
        /// message.
        /// </summary>
        static void Espera(string texto) => Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains(texto)), Plataforma.Dialogos);

        [Fact]
        public void Registration_on_the_login_page_signs_the_new_member_in()
        {
            Plataforma.Inicia();
            var login = Plataforma.Vm<LoginViewModel>();
            // All fields, including MuestraRegistro, are set in one Headless.Run; the dummy return
            // 0 satisfies its value-returning delegate.
            Headless.Run(() => { login.MuestraRegistro = true; login.Email = "jorge.ramirez@correo.example"; login.Membresia = "0738041600001005"; login.Celular = "5556789012"; return 0; });
            Plataforma.Ejecuta(login.RegistroAutomaticoCommand);
            Espera("Acepte términos");

            Headless.Run(() => login.Acepta = true);
            Plataforma.Ejecuta(login.RegistroAutomaticoCommand);
            Plataforma.Espera<MembresiaPage>();
            Assert.Equal("0738041600001005", Tarjeta());
        }

        [Fact]
        public void Menu_registro_registers_by_form_and_enters_by_membership_number()
        {
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, "3");
            var registro = Plataforma.Vm<RegistroViewModel>();
            Headless.Run(() => { registro.Membresia = "0738041600001006"; registro.Email = registro.Email2 = "ana.garcia@correo.example"; registro.Celular = "5567890123"; registro.Pin = registro.Pin2 = "1357"; return 0; });
            Plataforma.Ejecuta(registro.RegistrarCommand);
            // The first attempt must be refused for a duplicate e-mail; only the e-mail changes
            // before the retry, so the other fields are reused.
            Espera("ya se encuentra registrado");

            Headless.Run(() => registro.Email = registro.Email2 = "carmen.flores@correo.example");
            Plataforma.Ejecuta(registro.RegistrarCommand);
            Espera("Registro exitoso");
            Plataforma.Espera<LoginPage>();
            Plataforma.IniciaSesion("carmen.flores@correo.example", "1357");
            Plataforma.Espera<MembresiaPage>();
            Assert.Equal("0738041600001006", Tarjeta());

            // Starts again from the login page for the membership-number path within the same
            // test.
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, "2");
            var aseguradora = Plataforma.Vm<RegistroAseguradoraViewModel>();
            Headless.Run(() => { aseguradora.Membresia = "0738041600001002"; aseguradora.Acepta = true; return 0; });
            Plataforma.Ejecuta(aseguradora.IngresarCommand);
            Plataforma.Espera<MembresiaPage>();
            Assert.Equal("0738041600001002", Tarjeta());
        }

        [Fact]
        public void A_registration_that_gets_no_reply_is_told_and_frees_the_form()
        {
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, "3");
            var registro = Plataforma.Vm<RegistroViewModel>();
            Headless.Run(() => { registro.Membresia = "0738041600001006"; registro.Email = registro.Email2 = "carmen.flores@correo.example"; registro.Celular = "5567890123"; registro.Pin = registro.Pin2 = "1357"; return 0; });
            Plataforma.Cae("ValidaCorreo");
            Plataforma.Ejecuta(registro.RegistrarCommand);
            Espera("No se puede agregar la membresía");
            Plataforma.Libre(registro);
        }
    }
}

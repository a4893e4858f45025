/*
 * Covers PIN recovery in two runs. In the first, the code sent by mail is read from console
 * output; a wrong code is refused, the right one leads to PIN entry, and the new PIN then signs
 * in. In the second, after Cae("Recupera"), the request must end in "Servicio no disponible" and
 * the screen must be freed.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using Xunit;

namespace cylaza.Tests.Cuentas
{
    [Collection("app")]
    public class RecuperaTests
    {
        public RecuperaTests() => Plataforma.Servidor();

        [Fact]
        public void A_recovered_PIN_is_saved_and_signs_in()
        {
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RecuperaCommand);
            var recupera = Plataforma.Vm<RecuperaViewModel>();

            // The server stand-in "sends" the code by printing the e-mail; the test reads it there.
            var correo = new StringWriter();
            // Console.Out is restored in finally, so a failing assertion cannot leave later tests
            // writing into this StringWriter. Synchronized guards the writer if output arrives
            // from another thread.
            var consola = Console.Out;
            Console.SetOut(TextWriter.Synchronized(correo));
            try
            {
                Headless.Run(() => recupera.Email = "luis.hernandez@correo.example");
                Plataforma.Ejecuta(recupera.EnviarCommand);
                Assert.True(Headless.Until(() => recupera.Captura), Plataforma.Dialogos);
            }
            finally { Console.SetOut(consola); }
            Assert.Contains("luis.hernandez@correo.example", recupera.TextoCaptura);

            Headless.Run(() => recupera.Codigo = "12345");
            Plataforma.Ejecuta(recupera.VerificarCommand);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Código incorrecto")), Plataforma.Dialogos);

            // The first run of digits after "PIN es" in the captured mail becomes the code to
            // verify.
            Headless.Run(() => recupera.Codigo = Regex.Match(correo.ToString(), @"PIN es (\d+)").Groups[1].Value);
            Plataforma.Ejecuta(recupera.VerificarCommand);
            Assert.True(Headless.Until(() => recupera.CapturaPin));
            // Both PIN fields get the same value through one chained assignment, so they match
            // when the update runs.
            Headless.Run(() => { recupera.Pin = recupera.Pin2 = "9753"; return 0; });
            Plataforma.Ejecuta(recupera.ActualizaCommand);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Ahora usted puede iniciar sesión")), Plataforma.Dialogos);
            Plataforma.Espera<LoginPage>();

            Plataforma.IniciaSesion("luis.hernandez@correo.example", "9753");
        }

        [Fact]
        public void A_recovery_request_that_gets_no_reply_is_told_and_frees_the_screen()
        {
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RecuperaCommand);
            var recupera = Plataforma.Vm<RecuperaViewModel>();
            Plataforma.Cae("Recupera");
            Headless.Run(() => recupera.Email = "luis.hernandez@correo.example");
            Plataforma.Ejecuta(recupera.EnviarCommand);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Servicio no disponible")), Plataforma.Dialogos);
            Plataforma.Libre(recupera);
        }
    }
}

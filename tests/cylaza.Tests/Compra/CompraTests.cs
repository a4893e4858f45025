/*
 * Walks the sign-up, purchase and renewal screens through their view models: picking an option
 * from the sign-up menu, filling the buyer and card forms, paying by card or at a store, and
 * checking dialogs, view model state and the server's state. The helpers chain one screen to the
 * next: Opcion starts the app and opens an option, Compra and Renovacion go on to a payment screen
 * with a valid code, and Tarjeta fills the card form of any of the three payment view models.
 * Plataforma.Cae makes the named server calls get no reply. Program.ApruebaCargos turns declined
 * card charges into approved ones and is always reset in a finally.
 */
using System;
using System.Linq;
using cylaza.Services.Storage;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using LorvoNo.Services.Navigation;
using Xunit;

namespace cylaza.Tests.Compra
{
    [Collection("app")]
    public class CompraTests
    {
        public CompraTests() => Plataforma.Servidor();

        /// <summary>
        /// Two-digit expiry year two years ahead of today, so the test card never reads as expired;
        /// a year ending in 25 gives "27".
        /// </summary>
        static readonly string Anio = (DateTime.Today.Year + 2 - 2000).ToString();

        /// <summary>Login page → "Regístrate" → the given sign-up option.</summary>
        static T Opcion<T>(string opcion) where T : class
        {
            // Every call starts the app again, then runs Registro and the option's MuestraOpcion
            // command and returns the view model Plataforma.Vm gives for T.
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, opcion);
            return Plataforma.Vm<T>();
        }

        /// <summary>The promotion code BIENVENIDA20 in registro_membresia, then the buyer's data in compra.</summary>
        static CompraViewModel Compra()
        {
            var registro = Opcion<RegistroMembresiaViewModel>("1");
            Headless.Run(() => registro.Codigo = "BIENVENIDA20");
            Plataforma.Ejecuta(registro.ValidarCommand);
            // A valid code must lead to compra, whose view model is then filled with the buyer.
            return Comprador(Plataforma.Vm<CompraViewModel>());
        }

        static CompraViewModel Comprador(CompraViewModel compra)
        {
            Headless.Run(() =>
            {
                var d = compra.Datos;
                (d.NOMBRE, d.PATERNO, d.CORREO, d.PIN, d.TELEFONO) = ("Marta", "Soto", "marta.soto@correo.example", "1357", "5587654321");
                // True is returned only because Headless.Run takes a function with a result; the
                // other calls return 0 for the same reason.
                return compra.AceptaTyC = true;
            });
            return compra;
        }

        /// <summary>The card form, the same on compra, renovacion and PagarRenovacion.</summary>
        static void Tarjeta(object vm, string numero) => Headless.Run(() =>
        {
            // Each field is set by reflection, so the view model needs a public settable string
            // property with that name; otherwise GetProperty gives null and the SetValue call
            // throws NullReferenceException.
            foreach (var (campo, valor) in new[] { ("HolderName", "Marta Soto"), ("Number", numero), ("ExpirationMonth", "12"), ("ExpirationYear", Anio), ("Cvv2", "123") })
                vm.GetType().GetProperty(campo).SetValue(vm, valor);
            return 0;
        });

        /// <summary>
        /// Waits until the dialog log contains the text; on timeout the whole log is the failure
        /// message.
        /// </summary>
        static void Ve(string texto) => Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains(texto)), Plataforma.Dialogos);

        /// <summary>
        /// Counts occurrences by splitting: a text seen twice splits the log into three parts,
        /// giving 2.
        /// </summary>
        static int Veces(string texto) => Plataforma.Dialogos.Split(texto).Length - 1;

        /// <summary>Changes a field of a membership on the server.</summary>
        static void Cambia(string tarjeta, string campo, string valor)
        {
            // Single throws unless exactly one server membership has that NO_TARJETA; the change
            // is made under the state's lock.
            var estado = Plataforma.Estado;
            lock (estado) estado["membresias"].AsArray().Single(m => m["NO_TARJETA"].ToString() == tarjeta)[campo] = valor;
        }

        [Fact]
        public void Sign_up_screens_whose_plans_code_or_membership_get_no_reply_tell_it_and_free_the_screen()
        {
            // Both the plan list and the code check get no reply, so opening registro_membresia
            // already shows the error.
            Plataforma.Cae("TiposMembresia", "ValidaCodigo");
            var registro = Opcion<RegistroMembresiaViewModel>("1");
            Ve("Servicio no disponible");
            // Libre is checked after each failure, so an error must not leave the screen busy.
            Plataforma.Libre(registro);
            Headless.Run(() => registro.Codigo = "BIENVENIDA20");
            Plataforma.Ejecuta(registro.ValidarCommand);
            Plataforma.Libre(registro);

            Plataforma.Servidor();
            var renovacion = Opcion<RegistroRenovacionViewModel>("4");
            // The plans must arrive before Login is made to fail, so only the membership check
            // meets the silence.
            Assert.True(Headless.Until(() => renovacion.Tarjetas != null));
            Plataforma.Cae("Login");
            Headless.Run(() => renovacion.Membresia = "0738041600001002");
            Plataforma.Ejecuta(renovacion.ValidarCommand);
            Ve("Servicio no disponible");
            Plataforma.Libre(renovacion);
        }

        [Fact]
        public void Registro_membresia_takes_a_plan_to_the_cart_and_a_promotion_code_opens_compra()
        {
            var registro = Opcion<RegistroMembresiaViewModel>("1");
            Assert.True(Headless.Until(() => registro.Tarjetas != null));
            Plataforma.Ejecuta(registro.Tarjetas[0].ComprarCommand);
            // One plan in the cart: Items is the count as a string and TotalCarro is that plan's
            // price, 1499.
            Assert.True(Headless.Until(() => registro.Items == "1" && registro.TotalCarro == 1499));

            Headless.Run(() => registro.Codigo = "NOEXISTE");
            Plataforma.Ejecuta(registro.ValidarCommand);
            // An unknown code gives a message containing this text.
            Ve("solo puede ser usado");
            Headless.Run(() => registro.Codigo = "BIENVENIDA20");
            Plataforma.Ejecuta(registro.ValidarCommand);

            var compra = Plataforma.Vm<CompraViewModel>();
            // BIENVENIDA20 takes 20% off: 1499 × 0.8 = 1199.2; Saldo is rounded to two places
            // before the doubles are compared.
            Assert.Equal(("CYLAZA Black", 1199.2), Headless.Run(() => (compra.Detalles[0].NOMBRE, Math.Round(compra.Saldo, 2))));
        }

        [Fact]
        public void Compra_by_card_is_declined_and_refused_at_the_fourth()
        {
            var compra = Compra();
            // Terms are unchecked first, so Comprar must refuse before the card step.
            Headless.Run(() => compra.AceptaTyC = false);
            Plataforma.Ejecuta(compra.ComprarCommand);
            Ve("Acepte términos");
            Headless.Run(() => compra.AceptaTyC = true);
            Plataforma.Ejecuta(compra.ComprarCommand);
            // Paso2 is the card step, reached only once the terms are accepted.
            Assert.True(Headless.Until(() => compra.Paso2));

            // One digit off the number used next, which passes the Luhn check while this one does
            // not.
            Tarjeta(compra, "4111111111111112");
            Plataforma.Ejecuta(compra.PagarCommand);
            Ve("Datos de la tarjeta inválidos");
            Tarjeta(compra, "4111111111111111");
            // Declined each time; a fourth card charge of the day is refused with 3005.
            for (var i = 1; i <= 3; i++)
            {
                Plataforma.Ejecuta(compra.PagarCommand);
                // The log splits into i + 1 parts once the decline has been shown i times, so each
                // turn waits for its own decline.
                Assert.True(Headless.Until(() => Plataforma.Dialogos.Split("La tarjeta fue declinada").Length == i + 1), Plataforma.Dialogos);
            }
            Plataforma.Ejecuta(compra.PagarCommand);
            Ve("3005: Su tarjeta rebasa");
        }

        [Fact]
        public void A_cart_of_two_plans_paid_at_a_store_gives_a_reference_for_the_whole_amount()
        {
            var registro = Opcion<RegistroMembresiaViewModel>("1");
            Assert.True(Headless.Until(() => registro.Tarjetas != null));
            var basica = registro.Tarjetas.First(t => t.Tarjeta.NOMBRE == "CYLAZA Básica");
            Plataforma.Ejecuta(registro.Tarjetas.First(t => t.Tarjeta.NOMBRE == "CYLAZA Black").ComprarCommand);
            Plataforma.Ejecuta(basica.ComprarCommand);
            Plataforma.Ejecuta(basica.ComprarCommand);
            // Three items, and with Black at 1499 each Básica costs (2697 − 1499) / 2 = 599.
            Assert.True(Headless.Until(() => registro.Items == "3" && registro.TotalCarro == 2697));
            Plataforma.Ejecuta(registro.ComprarCommand);

            var compra = Comprador(Plataforma.Vm<CompraViewModel>());
            Headless.Run(() => compra.PagoEfectivo = true);
            Plataforma.Ejecuta(compra.ComprarCommand);
            Assert.True(Headless.Until(() => compra.Recibo != null), Plataforma.Dialogos);
            // A store reference is 1010 followed by ten digits.
            Assert.Matches("^1010[0-9]{10}$", compra.Recibo.ReferenciaOpenPay);
            // Pago covers the whole cart, and Paso3 stays false after a store payment.
            Assert.Equal((2697.0, false), (compra.Recibo.Pago, compra.Paso3));
            var estado = Plataforma.Estado;
            lock (estado)
                Assert.Equal(2697.0, (double)estado["cargos"].AsArray().Single(c => c["payment_method"]?["reference"]?.ToString() == compra.Recibo.ReferenciaOpenPay)["amount"]);
        }

        [Fact]
        public void An_approved_card_purchase_creates_the_membership_and_the_quick_access_logs_the_buyer_in()
        {
            var compra = Compra();
            Plataforma.Ejecuta(compra.ComprarCommand);
            Tarjeta(compra, "4111111111111111");
            // Card charges are approved only while this is set; the finally restores declines for
            // the tests that follow.
            Program.ApruebaCargos = true;
            try
            {
                Plataforma.Ejecuta(compra.PagarCommand);
                Assert.True(Headless.Until(() => compra.Paso3), Plataforma.Dialogos);
            }
            finally { Program.ApruebaCargos = false; }
            // The purchase detail now holds the number of the membership just created.
            Assert.Equal("0738041600001007", compra.Detalles[0].Datos.MEMBRESIA);

            // Continuar signs the buyer in and opens the membership page.
            Plataforma.Ejecuta(compra.ContinuarCommand);
            Plataforma.Espera<MembresiaPage>();
            Assert.Equal("0738041600001007", Headless.Run(() => ContainerService.Resolve<IStorageService>().MembresiaActual().NO_TARJETA));
            // Login pages of earlier phones in this process answer the message too (MessagingCenter keeps them), each sign-in
            // opening a new main page: wait until the page shown has stayed the same for a second.
            Xamarin.Forms.Page visto = null;
            var desde = DateTime.UtcNow;
            Assert.True(Headless.Until(() =>
            {
                var pagina = Headless.VisiblePage;
                // Each change of the visible page restarts the one-second clock.
                if (pagina != visto) (visto, desde) = (pagina, DateTime.UtcNow);
                return pagina is MembresiaPage && DateTime.UtcNow - desde > TimeSpan.FromSeconds(1);
            }, 30000));
        }

        /// <summary>registro_renovacion with Luis's membership and the renewal code: renovacion.</summary>
        static RenovacionViewModel Renovacion()
        {
            // The plan list is awaited before the membership and its renewal code are entered, so
            // the validation runs with the plans loaded.
            var registro = Opcion<RegistroRenovacionViewModel>("4");
            Assert.True(Headless.Until(() => registro.Tarjetas != null));
            Headless.Run(() => (registro.Membresia, registro.Codigo) = ("0738041600001002", "RENUEVA1002"));
            Plataforma.Ejecuta(registro.ValidarCommand);
            return Plataforma.Vm<RenovacionViewModel>();
        }

        [Fact]
        public void Renovacion_needs_the_terms_opens_the_documents_declines_the_card_and_gives_a_store_reference()
        {
            var renovacion = Renovacion();
            // 539.1 is 599 × 0.9, the price this membership renews at without a code in the last
            // test, less 10%.
            Assert.Equal(539.1, Headless.Run(() => Math.Round(renovacion.Detalle.Saldo, 2)));
            // Acepta is still false, so Comprar must only ask for the terms.
            Plataforma.Ejecuta(renovacion.ComprarCommand);
            Ve("Acepte términos");
            Plataforma.Ejecuta(renovacion.MuestraDocumentosCommand);
            Plataforma.Espera<WebPage>();
            // The documents open on a WebPage, which is popped to get back to renovacion.
            Headless.Run(() => ContainerService.Resolve<INavigationService>().PopPage());

            Headless.Run(() => renovacion.Acepta = true);
            Plataforma.Ejecuta(renovacion.ComprarCommand);
            Assert.True(Headless.Until(() => renovacion.Paso2 && renovacion.PagoTarjeta));
            Tarjeta(renovacion, "4111111111111111");
            Plataforma.Ejecuta(renovacion.PagarCommand);
            // Without ApruebaCargos the renewal charge fails, with a message other than compra's
            // decline.
            Ve("No se pudo procesar el pago");

            Headless.Run(() => renovacion.PagoEfectivo = true);
            Plataforma.Ejecuta(renovacion.ComprarCommand);
            // Switching to store payment and running Comprar again gives a store receipt while
            // still on Paso2.
            Assert.True(Headless.Until(() => renovacion.RenuevaMembresia.RECIBO_TIENDA != null && renovacion.Paso2), Plataforma.Dialogos);
            Assert.Matches("^1010[0-9]{10}$", renovacion.RenuevaMembresia.RECIBO_TIENDA.ReferenciaOpenPay);
            Assert.Equal(539.1, renovacion.RenuevaMembresia.RECIBO_TIENDA.Pago);
        }

        [Fact]
        public void An_approved_renewal_extends_the_validity_and_the_next_login_shows_it()
        {
            var renovacion = Renovacion();
            Headless.Run(() => renovacion.Acepta = true);
            Plataforma.Ejecuta(renovacion.ComprarCommand);
            Tarjeta(renovacion, "4111111111111111");
            Program.ApruebaCargos = true;
            try
            {
                Plataforma.Ejecuta(renovacion.PagarCommand);
                Assert.True(Headless.Until(() => renovacion.Paso3), Plataforma.Dialogos);
            }
            finally { Program.ApruebaCargos = false; }
            // The reply's new validity end must match what the next sign-in stores.
            Assert.Equal("30/06/2031", renovacion.CompraResponse.FecVigencia);

            // A fresh sign-in as the renewed member stores that validity in the current
            // membership.
            Plataforma.IniciaSesion("luis.hernandez@correo.example", "5678");
            Assert.Equal("30/06/2031", Headless.Run(() => ContainerService.Resolve<IStorageService>().MembresiaActual().FECHA_VIGENCIA));
        }

        [Fact]
        public void A_renewal_payment_that_fails_midway_is_told_and_frees_the_screen()
        {
            // The cardholder's name on the membership is one word.
            Cambia("0738041600001002", "NOMBRE_TARJETA", "Luis");
            var renovacion = Renovacion();
            Headless.Run(() => renovacion.Acepta = true);
            Plataforma.Ejecuta(renovacion.ComprarCommand);
            Tarjeta(renovacion, "4111111111111111");
            Plataforma.Ejecuta(renovacion.PagarCommand);
            Ve("No se pudo procesar el pago");
            // After each failure the screen must be free again for the next attempt.
            Plataforma.Libre(renovacion);

            // Charged, but the renewal gets no reply.
            Plataforma.Cae("RenuevaMembresia");
            Program.ApruebaCargos = true;
            try
            {
                Plataforma.Ejecuta(renovacion.PagarCommand);
                Ve("Ocurrió un error inesperado al enviar el pago.");
                Plataforma.Libre(renovacion);
            }
            finally { Program.ApruebaCargos = false; }

            // With Cobra silent and charges not approved, the count reaches 2 because the one-word
            // name already gave the first.
            Plataforma.Cae("Cobra");
            Plataforma.Ejecuta(renovacion.PagarCommand);
            Assert.True(Headless.Until(() => Veces("No se pudo procesar el pago") == 2), Plataforma.Dialogos);
            Plataforma.Libre(renovacion);

            // At a store: the reference is given, but the renewal gets no reply; then the store charge gets none.
            Plataforma.Cae("RenuevaMembresiaTienda");
            Headless.Run(() => renovacion.PagoEfectivo = true);
            Plataforma.Ejecuta(renovacion.ComprarCommand);
            // The first occurrence came from the card renewal that got no reply above.
            Assert.True(Headless.Until(() => Veces("Ocurrió un error inesperado al enviar el pago.") == 2), Plataforma.Dialogos);
            // The store reference was received before the renewal call failed.
            Assert.NotNull(renovacion.RenuevaMembresia.RECIBO_TIENDA);
            Plataforma.Libre(renovacion);
            Plataforma.Cae("CobraTienda");
            Plataforma.Ejecuta(renovacion.ComprarCommand);
            // The third occurrence counts the two card failures above.
            Assert.True(Headless.Until(() => Veces("No se pudo procesar el pago") == 3), Plataforma.Dialogos);
            Plataforma.Libre(renovacion);
        }

        [Fact]
        public void PagarRenovacion_without_a_code_declines_the_card_and_at_a_store_opens_the_receipt()
        {
            // The membership's phone on record is shorter than an area code.
            Cambia("0738041600001002", "telTelefono", "5");
            var registro = Opcion<RegistroRenovacionViewModel>("4");
            Assert.True(Headless.Until(() => registro.Tarjetas != null));
            Plataforma.Ejecuta(registro.Tarjetas[0].MuestraMasCommand);
            Assert.True(Headless.Run(() => registro.Tarjetas[0].MuestraMas));
            Plataforma.Ejecuta(registro.Tarjetas[0].MuestraMenosCommand);
            // The MuestraMas and MuestraMenos commands each set their own flag, and neither may
            // log a UI exception.
            Assert.True(Headless.Run(() => registro.Tarjetas[0].MuestraMenos));
            Assert.DoesNotContain("[UI EXCEPTION]", Plataforma.Dialogos);
            // Only the membership is entered, with no code, which leads to PagarRenovacion rather
            // than renovacion.
            Headless.Run(() => registro.Membresia = "0738041600001002");
            Plataforma.Ejecuta(registro.ValidarCommand);
            Assert.True(Headless.Until(() => registro.Items == "1"));
            Plataforma.Ejecuta(registro.ComprarCommand);
            var pagar = Plataforma.Vm<PagarRenovacionViewModel>();
            Plataforma.Ejecuta(pagar.MuestraDocumentosCommand);
            Plataforma.Espera<WebPage>();
            Headless.Run(() => ContainerService.Resolve<INavigationService>().PopPage());

            // The chained assignment sets AceptaTyC and then PagoTarjeta to true, and its value is
            // the result Headless.Run needs.
            Headless.Run(() => pagar.PagoTarjeta = pagar.AceptaTyC = true);
            Plataforma.Ejecuta(pagar.ComprarCommand);
            Assert.True(Headless.Until(() => pagar.Paso2));
            Tarjeta(pagar, "4111111111111111");
            Plataforma.Ejecuta(pagar.PagarCommand);
            // Declined with the same words as compra, unlike renovacion's "No se pudo procesar el
            // pago".
            Ve("La tarjeta fue declinada");

            Headless.Run(() => pagar.PagoEfectivo = true);
            Plataforma.Ejecuta(pagar.ComprarCommand);
            Assert.True(Headless.Until(() => pagar.Detalles[0].Datos.RECIBO_TIENDA != null), Plataforma.Dialogos);
            // Without a code the store receipt is for the full 599.
            Assert.Equal(599, pagar.Detalles[0].Datos.RECIBO_TIENDA.Pago);
            Plataforma.Ejecuta(pagar.ReciboCommand);
            var web = Plataforma.Espera<WebPage>();
            // The receipt's own address loads in the page; a link it follows opens in the browser instead.
            var vista = Headless.Run(() => Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.WebView>(web, "webViewControl"));
            // Raises the web view's Navigating event as a page load of url would, and returns
            // whether a handler cancelled it.
            bool Navega(string url) => Headless.Run(() =>
            {
                var e = new Xamarin.Forms.WebNavigatingEventArgs(Xamarin.Forms.WebNavigationEvent.NewPage, new Xamarin.Forms.UrlWebViewSource { Url = url }, url);
                ((Xamarin.Forms.IWebViewController)vista).SendNavigating(e);
                return e.Cancel;
            });
            // Opened is static and shared by every test in the process, so it is cleared before
            // the Empty check.
            Xamarin.Essentials.Launcher.Opened.Clear();
            // The receipt's own address is not cancelled, and nothing is handed to Launcher.
            Assert.False(Navega(((WebViewModel)web.BindingContext).URL));
            Assert.Empty(Xamarin.Essentials.Launcher.Opened);
            // Any other address is cancelled in the view and recorded by Launcher.
            Assert.True(Navega("https://www.openpay.example/ayuda"));
            Assert.Contains("https://www.openpay.example/ayuda", Xamarin.Essentials.Launcher.Opened);

            // The store's answer names the membership otherwise than the app has it.
            Headless.Run(() => ContainerService.Resolve<INavigationService>().PopPage());
            // With spaces, the server's NO_TARJETA no longer equals the number the app holds.
            Cambia("0738041600001002", "NO_TARJETA", "0738 0416 0000 1002");
            Plataforma.Ejecuta(pagar.ComprarCommand);
            Ve("Ocurrió un error al renovar la membresía");
            // The mismatch must end in a dialog, not in an unhandled UI exception.
            Assert.DoesNotContain("[UI EXCEPTION]", Plataforma.Dialogos);
        }
    }
}

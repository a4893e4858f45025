/*
 * Exercises the coupon screens: the checkbook with state and kind filters, limited offers with
 * stock, guest redirection, saved coupons online and offline, and redeeming, rating and deleting a
 * saved coupon. Lists are compared as space-separated id strings, polled until they match, and
 * dialogs by searching the accumulated dialog text. [Collection("app")] runs these tests one at a
 * time, and xUnit builds a new instance per test, so the constructor's Plataforma.Servidor() call
 * precedes each one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cylaza.Model;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using LorvoNo.Services.Navigation;
using Xamarin.Forms;
using Xunit;

namespace cylaza.Tests.Cupones
{
    [Collection("app")]
    public class CuponesTests
    {
        public CuponesTests() => Plataforma.Servidor();

        /// <summary>
        /// Uses idCuponUtilizado when positive, else Id_Cupon, so saved coupons show their saved
        /// ids: 7002 and 7001 give "7002 7001". A null list gives an empty string.
        /// </summary>
        static string Ids(IEnumerable<Cupon> cupones) => string.Join(" ", cupones?.Select(c => c.idCuponUtilizado > 0 ? c.idCuponUtilizado : c.Id_Cupon) ?? new int[0]);
        /// <summary>
        /// ids is read again for the failure message, showing the last list next to the dialog log.
        /// </summary>
        static void Espera(System.Func<string> ids, string esperado) => Assert.True(Headless.Until(() => ids() == esperado), ids() + "\n" + Plataforma.Dialogos);
        static void Dialogo(string texto) => Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains(texto)), Plataforma.Dialogos);

        /// <summary>
        /// Walks the logical tree depth-first, listing each child before its own descendants.
        /// </summary>
        static IEnumerable<Element> Vistas(Element e) => ((IElementController)e).LogicalChildren.SelectMany(h => new[] { h }.Concat(Vistas(h)));

        static CuponesViewModel MisCupones(string esperado)
        {
            Plataforma.Menu("cupones");
            var vm = Plataforma.Vm<CuponesViewModel>();
            Espera(() => Ids(vm.Cupones), esperado);
            return vm;
        }

        [Fact]
        public void Chequera_shows_featured_coupons_by_state_and_kind_and_saves_one()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("_chequera");
            var vm = Plataforma.Vm<ChequeraViewModel>();
            string ids() => Ids(vm.Cupones?.Select(c => c.Cupon));
            Espera(ids, "1001 1002 1003 1006");
            Assert.Equal("Todos", vm.Estado.ESTADO);
            // Checking one kind box unchecks the other.
            var pagina = Plataforma.Espera<ChequeraPage>();
            // Reads a private CheckBox field of the page by name through reflection; a renamed
            // field yields null and a NullReferenceException.
            CheckBox Caja(string nombre) => (CheckBox)typeof(ChequeraPage).GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pagina);
            // Each pair is read in the same Headless.Run as the change, so the other box's uncheck
            // is observed right after it.
            Assert.Equal((false, true), Headless.Run(() => { Caja("check2").IsChecked = true; return (Caja("check1").IsChecked, Caja("check2").IsChecked); }));
            Assert.Equal((true, false), Headless.Run(() => { Caja("check1").IsChecked = true; return (Caja("check1").IsChecked, Caja("check2").IsChecked); }));
            // Kind "2" narrows "1001 1002 1003 1006" to "1007 1008", and state 19 then leaves only
            // 1008.
            Plataforma.Ejecuta(vm.MuestraTipoBusquedaCommand, "2");
            Espera(ids, "1007 1008");
            Headless.Run(() => vm.Estado = vm.Estados.First(e => e.ID_ESTADO == 19));
            Espera(ids, "1008");
            var cupon = vm.Cupones[0];
            Plataforma.Ejecuta(cupon.MuestraMasCommand);
            Assert.True(cupon.MuestraMas);

            Plataforma.Ejecuta(cupon.GuardaCuponCommand);
            Dialogo("Cupón guardado exitosamente");
            // A second save of the same coupon must fail, and the saved list then starts with the
            // new id 7003.
            Plataforma.Ejecuta(cupon.GuardaCuponCommand);
            Dialogo("No se pudo guardar el cupón.");
            MisCupones("7003 7002 7001");
        }

        [Fact]
        public void Without_the_checkbook_benefit_the_limited_screen_opens()
        {
            Plataforma.IniciaSesion("luis.hernandez@correo.example", "5678");
            Plataforma.Menu("_limitado");
            Plataforma.Espera<LimitadoPage>();
        }

        [Fact]
        public void Limited_offers_by_state_are_saved_while_stock_lasts()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("oferta");
            var vm = Plataforma.Vm<OfertaLimitadaViewModel>();
            string ids() => Ids(vm.Cupones?.Select(c => c.Cupon));
            Espera(ids, "1003 1004");
            Assert.Equal("Apresúrate nos quedan 1", vm.Cupones[1].Cupon.Disponible);
            // State 14 gives "1005", and state 9 brings back the initial "1003 1004".
            Headless.Run(() => vm.Estado = vm.Estados.First(e => e.ID_ESTADO == 14));
            Espera(ids, "1005");
            Headless.Run(() => vm.Estado = vm.Estados.First(e => e.ID_ESTADO == 9));
            Espera(ids, "1003 1004");

            // Saving 1004, which has one left, removes it from the offers; 1003 is then refused as
            // already saved.
            Plataforma.Ejecuta(vm.Cupones[1].GuardaCuponCommand);
            Dialogo("Cupon guardado");
            Espera(ids, "1003");
            Plataforma.Ejecuta(vm.Cupones[0].GuardaCuponCommand);
            Dialogo("Ya tienes este cupón guardado");
        }

        [Fact]
        public void Coupon_screens_that_get_no_reply_tell_it_and_free_the_screen()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Cae("ObtenCatalogos");
            Plataforma.Menu("_chequera");
            var chequera = Plataforma.Vm<ChequeraViewModel>();
            Dialogo("Servicio no disponible");
            Plataforma.Libre(chequera);
            Plataforma.Menu("oferta");
            var oferta = Plataforma.Vm<OfertaLimitadaViewModel>();
            // A second "Servicio no disponible" must appear: splitting on it gives 3 parts when it
            // occurs twice.
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Split("Servicio no disponible").Length == 3), Plataforma.Dialogos);
            Plataforma.Libre(oferta);

            // After Servidor() is called again, the wait for a view model other than the previous
            // one ensures the next Vm call gets the reopened screen.
            Plataforma.Servidor();
            var anterior = oferta;
            Plataforma.Menu("oferta");
            Assert.True(Headless.Until(() => Headless.VisiblePage?.BindingContext is OfertaLimitadaViewModel v && v != anterior));
            oferta = Plataforma.Vm<OfertaLimitadaViewModel>();
            string ids() => Ids(oferta.Cupones?.Select(c => c.Cupon));
            Espera(ids, "1003 1004");
            // With both names passed to Cae, the save must fail and the later state change must
            // report the coupon fetch error, each followed by Libre.
            Plataforma.Cae("GuardaCupon", "CuponesOferta");
            Plataforma.Ejecuta(oferta.Cupones[1].GuardaCuponCommand);
            Dialogo("No se pudo guardar el cupon");
            Plataforma.Libre(oferta);
            Headless.Run(() => oferta.Estado = oferta.Estados.First(e => e.ID_ESTADO == 14));
            Dialogo("Ocurrió un error al recuperar los cupones");
            Plataforma.Libre(oferta);
        }

        [Fact]
        public void A_guest_is_sent_to_the_guest_screen_instead_of_saving_an_offer()
        {
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, "5");
            Plataforma.Espera<RedPage>();
            // Nothing in the menu leads a guest to the offers; opened as the navigation does.
            Headless.Run(() => ContainerService.Resolve<INavigationService>().ProcessAction("oferta"));
            var vm = Plataforma.Vm<OfertaLimitadaViewModel>();
            // The wait for TieneCupones ensures Cupones[0] exists before the guest taps save.
            Assert.True(Headless.Until(() => vm.TieneCupones), Plataforma.Dialogos);
            Plataforma.Ejecuta(vm.Cupones[0].GuardaCuponCommand);
            Plataforma.Vm<InvitadoViewModel>();
        }

        [Fact]
        public void My_coupons_come_from_the_server_or_from_the_phone_without_connection()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            var enLinea = MisCupones("7002 7001");
            try
            {
                // Connection is switched off in try and back on in finally, so a failed assertion
                // cannot leave later tests offline.
                Plataforma.SinConexion(true);
                Plataforma.Menu("cupones");
                // The reopened, offline screen must still list "7002 7001" and show a "Sin
                // conexión" dialog.
                Assert.True(Headless.Until(() => Headless.VisiblePage?.BindingContext is CuponesViewModel v && v != enLinea));
                var vm = Plataforma.Vm<CuponesViewModel>();
                Espera(() => Ids(vm.Cupones), "7002 7001");
                Dialogo("Sin conexión");
                Plataforma.Ejecuta(vm.DetalleCuponCommand, vm.Cupones[0]);
                Assert.Equal("Biometría hemática completa", Plataforma.Vm<CuponDetalleViewModel>().Cupon.Descripcion);
            }
            finally { Plataforma.SinConexion(false); }
        }

        [Fact]
        public void A_saved_coupon_is_redeemed_with_its_code_rated_with_a_comment_and_deleted()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            var lista = MisCupones("7002 7001");
            Plataforma.Ejecuta(lista.DetalleCuponCommand, lista.Cupones[0]);
            var pagina = Plataforma.Espera<CuponDetallePage>();
            var vm = Plataforma.Vm<CuponDetalleViewModel>();
            // The banner is 44% of its own width tall.
            Assert.Equal(132, Headless.Run(() =>
            {
                var imagen = Vistas(pagina).OfType<Image>().First(i => i.Aspect == Aspect.AspectFill);
                // Laid out 300 wide, the image must request 300 × 0.44 = 132, compared to 3
                // decimal places.
                imagen.Layout(new Rectangle(0, 0, 300, 100));
                return imagen.HeightRequest;
            }), 3);

            // The answer is set before the command, so the redeem confirmation gets "yes" and the
            // branch code dialog follows.
            Plataforma.Responde(true);
            Plataforma.Ejecuta(vm.CanjeaCuponCommand);
            Assert.True(Headless.Until(() => vm.Cupon.EsCanjeado), Plataforma.Dialogos);
            Dialogo("Presenta este código en la sucursal: 51377");

            Plataforma.Ejecuta(vm.ShowHideCalificaPopupCommand);
            Assert.True(vm.ShowPopupCalificar);
            // Rating 4 with no comment must set the comment validator's error; with a comment, the
            // coupon becomes rated and the popup closes.
            Plataforma.Ejecuta(vm.CalificaCuponCommand, 4);
            Assert.True(vm.ComentarioValidator.HasError);
            Headless.Run(() => vm.Comentarios = "Muy buena atención");
            Plataforma.Ejecuta(vm.CalificaCuponCommand, 4);
            Assert.True(Headless.Until(() => vm.Cupon.EsCalificado && !vm.ShowPopupCalificar), Plataforma.Dialogos);

            Plataforma.Responde(true);
            Plataforma.Ejecuta(vm.EliminaCuponCommand);
            Plataforma.Espera<CuponesPage>();
            // After the confirmed delete of 7002, the list page must show only "7001".
            Espera(() => Ids(Plataforma.Vm<CuponesViewModel>().Cupones), "7001");
        }
    }
}

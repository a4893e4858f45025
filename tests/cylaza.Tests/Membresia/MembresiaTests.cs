/*
 * Follows the membership screens of the headless app against the test server: the card shown after
 * login and its stored images, editing data behind the current PIN and unlinking, the plans and
 * benefits, the version check on restart, registering a beneficiary and switching between linked
 * cards online and offline. Almacen resolves the app's storage service so tests can read what the
 * app saved. The server state lives in Plataforma.Estado, which VersionServidor rewrites under its
 * lock, and Plataforma.Cae makes a named endpoint fail. Espera waits for a condition and shows
 * every recorded dialog if it times out.
 */
using System.Linq;
using System.Text.Json.Nodes;
using cylaza.Services.Storage;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using Xunit;

namespace cylaza.Tests.Membresias
{
    [Collection("app")]
    public class MembresiaTests
    {
        public MembresiaTests() => Plataforma.Servidor();

        /// <summary>
        /// Resolved on every read, so each use gets the instance the container holds at that
        /// moment.
        /// </summary>
        static IStorageService Almacen => ContainerService.Resolve<IStorageService>();

        /// <summary>
        /// Plataforma.Dialogos is the failure message, so a timeout shows every dialog the app
        /// raised.
        /// </summary>
        static void Espera(System.Func<bool> condicion) => Assert.True(Headless.Until(condicion), Plataforma.Dialogos);

        /// <summary>Replaces the server's version document, as publishing a new app version does.</summary>
        static void VersionServidor(string version, bool forzosa)
        {
            var estado = Plataforma.Estado;
            // The whole version entry is replaced while holding the lock on the state the running
            // server reads.
            lock (estado) estado["version"] = new JsonObject { ["App"] = new JsonObject { ["AppVersion"] = version, ["ForcedUpdate"] = forzosa } };
        }

        [Fact]
        public void My_membership_shows_the_card_and_leads_to_search_and_edit()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            var vm = Plataforma.Vm<MembresiaViewModel>();
            // Waits until both card sides are built and the image stored as ImagenMembresia27
            // exists, since the card reads come after both.
            Espera(() => Headless.Run(() => vm.CardImages?.Count) == 2 && Almacen.ImagenMembresia("ImagenMembresia27") != null);
            var frente = vm.CardImages[0];
            // The number is compared after Trim, while Vigencia keeps the leading space it is
            // formatted with.
            Assert.Equal(("0738 0416 0000 1001", " VENCE 31/12/2030", "Ana García Morales"), (frente.NumeroMembresia.Trim(), frente.Vigencia, frente.Titular));
            Assert.Equal("ana.garcia@correo.example", Headless.Run(() => vm.Membresia.EMAIL));
            // No stored image for a product is none, not the last one read; clearing drops the one held.
            var almacen = Almacen;
            // If the card image were missing the lambda would return a non-null marker and fail,
            // so null here can only come from looking up a name with nothing stored.
            Assert.Null(Headless.Run(() => almacen.ImagenMembresia("ImagenMembresia27") == null ? (object)"sin tarjeta" : almacen.ImagenMembresia("ImagenMembresia99")));
            // Both saves run on the UI side; only the task of the null save is returned and waited
            // on.
            Headless.Run(() => { almacen.GuardarImagenMembresia(new cylaza.Model.ImagenMembresia { Nombre = "ImagenMembresiaPrueba" }); return almacen.GuardarImagenMembresia(null); }).Wait();
            Assert.Null(Headless.Run(() => almacen.ImagenMembresia("ImagenMembresiaPrueba")));
            // Waits until the CdnConfig entry in secure storage holds 1.0.0; with that version no
            // update prompt may appear.
            Espera(() => Xamarin.Essentials.SecureStorage.GetAsync("CdnConfig").Result?.Contains("1.0.0") == true);
            Assert.DoesNotContain("actualizar", Plataforma.Dialogos);

            Plataforma.Ejecuta(vm.EditaMembresiaCommand);
            Plataforma.Espera<EditaMembresiaPage>();
            Plataforma.Ejecuta(vm.DescuentosCommand);
            Plataforma.Espera<BuscadorPage>();
        }

        [Fact]
        public void Editing_asks_for_the_current_PIN_and_unlinking_returns_to_login()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Ejecuta(Plataforma.Vm<MembresiaViewModel>().EditaMembresiaCommand);
            var vm = Plataforma.Vm<EditaMembresiaViewModel>();
            // Guardar opens the confirm step, then the current PIN is typed and confirmed; the new
            // data are saved only when that PIN matches.
            void Guarda(string pinActual)
            {
                Plataforma.Ejecuta(vm.GuardarCommand);
                Espera(() => vm.Confirma);
                Headless.Run(() => vm.ConfirmaPIN = pinActual);
                Plataforma.Ejecuta(vm.ConfirmaEdicionCommand);
            }
            // Pin and Pin2 get the same new value so the two entries agree.
            Headless.Run(() => { vm.Telefono = "5599887766"; vm.Pin = vm.Pin2 = "2468"; return 0; });
            // A wrong current PIN is refused first; the right one then saves the phone and the new
            // PIN.
            Guarda("9999");
            Espera(() => Plataforma.Dialogos.Contains("El PIN es incorrecto"));
            Guarda("1234");
            Espera(() => Plataforma.Dialogos.Contains("Datos actualizados"));
            Assert.Equal("5599887766", Headless.Run(() => Almacen.MembresiaActual().telTelefono));

            // Logging in with the new PIN shows it was saved.
            Plataforma.IniciaSesion("ana.garcia@correo.example", "2468");
            Plataforma.Ejecuta(Plataforma.Vm<MembresiaViewModel>().EditaMembresiaCommand);
            // After unlinking the app returns to login, and the same credentials are then refused.
            Plataforma.Ejecuta(Plataforma.Vm<EditaMembresiaViewModel>().DesligarCommand);
            Plataforma.Espera<LoginPage>();
            var login = Plataforma.Vm<LoginViewModel>();
            Headless.Run(() => { login.Email = "ana.garcia@correo.example"; login.Pin = "2468"; return 0; });
            Plataforma.Ejecuta(login.EntrarCommand);
            Espera(() => Plataforma.Dialogos.Contains("inválidos"));
        }

        [Fact]
        public void The_plans_are_listed_dearest_first_and_the_benefits_are_the_memberships()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("membresia_cylaza");
            var planes = Plataforma.Vm<MembresiasViewModel>();
            Espera(() => planes.Tarjetas != null);
            // Plans come sorted by price, highest first: 1499 before 599.
            Assert.Equal(new[] { "CYLAZA Black 1499", "CYLAZA Básica 599" }, planes.Tarjetas.Select(t => $"{t.Tarjeta.NOMBRE} {t.Tarjeta.PRECIO}"));
            Assert.Contains("CUPONES CON DESCUENTOS", planes.Tarjetas[0].Tarjeta.BeneficiosTexto);

            Plataforma.Menu("beneficios");
            var beneficios = Plataforma.Vm<BeneficiosViewModel>();
            Assert.Equal(4, beneficios.Beneficios.Count);
            Assert.Contains(beneficios.Beneficios, b => b.Title == "CUPONES CON DESCUENTOS ESPECIALES EN LA APP");

            // With TiposMembresia failing, reopening the plans tells the service is unavailable,
            // and Plataforma.Libre checks the screen was freed.
            Plataforma.Cae("TiposMembresia");
            Plataforma.Menu("membresia_cylaza");
            planes = Plataforma.Vm<MembresiasViewModel>();
            Espera(() => Plataforma.Dialogos.Contains("Servicio no disponible"));
            Plataforma.Libre(planes);
        }

        [Fact]
        public void An_app_older_than_the_servers_version_is_told_to_update_and_forcibly_when_the_server_says()
        {
            Plataforma.IniciaSesion("luis.hernandez@correo.example", "5678");
            // The first login builds the stored session that the restarts must keep.
            Plataforma.Vm<MembresiaViewModel>();
            VersionServidor("1.1.0", false);
            // Cleared so the final count covers only the two restarts.
            Xamarin.Essentials.Launcher.Opened.Clear();

            // A newer server version without forcing shows the update prompt and opens the update
            // link, yet keeps the stored membership.
            Plataforma.Inicia(reinicio: true);
            Plataforma.Vm<MembresiaViewModel>();
            Espera(() => Plataforma.Dialogos.Contains("debes actualizar a la versión 1.1.0") && Xamarin.Essentials.Launcher.Opened.Any(u => u.Contains("play.google.com")));
            Assert.NotNull(Headless.Run(() => Almacen.MembresiaActual()));

            // Forcing the update on the next restart lands on LoginPage and opens the link again,
            // two launches in all.
            VersionServidor("1.1.0", true);
            Plataforma.Inicia(reinicio: true);
            Plataforma.Espera<LoginPage>();
            Assert.Equal(2, Xamarin.Essentials.Launcher.Opened.Count);
        }

        [Fact]
        public void A_beneficiary_is_registered_once_and_then_shown()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("beneficiario");
            var vm = Plataforma.Vm<BeneficiarioViewModel>();
            // With no beneficiary yet the page says so and mentions the accident insurance.
            Espera(() => !vm.BeneficiarioExist && Plataforma.Dialogos.Contains("seguro de accidentes"));

            Plataforma.Ejecuta(vm.RegistroBeneficiarioPageCommand);
            var registro = Plataforma.Vm<RegistroBeneficiarioViewModel>();
            // Submitting the empty form is refused with the required-fields message.
            Plataforma.Ejecuta(registro.RegistroBeneficiarioCommand);
            Espera(() => Plataforma.Dialogos.Contains("Sólo el apellido materno es opcional."));
            // The masked date entry takes a reset to no text.
            Headless.Run(() => registro.Fecha = "05/03/2012");
            Headless.Run(() => registro.Fecha = null);
            Headless.Run(() =>
            {
                // All fields are filled; Sexos[0] and Parentescos[2] are picked by position, and
                // the third kinship entry is stored as parentesco 3.
                registro.Nombre = "Pedro"; registro.PrimerApellido = "García"; registro.SegundoApellido = "Morales"; registro.Fecha = "05/03/2012";
                registro.Sexo = registro.Sexos[0]; registro.Parentesco = registro.Parentescos[2];
                return 0;
            });
            // The yes answer goes to the dialog that registration raises.
            Plataforma.Responde(true);
            Plataforma.Ejecuta(registro.RegistroBeneficiarioCommand);

            var nuevo = Plataforma.Vm<BeneficiarioViewModel>();
            // NotSame shows the beneficiary page was built anew after saving rather than refreshed
            // in place.
            Assert.NotSame(vm, nuevo);
            Espera(() => nuevo.Beneficiario?.NombreCompleto == "Pedro García Morales");
            Assert.Equal(("05/03/2012", 3), (nuevo.Beneficiario.fechaNacimiento, nuevo.Beneficiario.parentesco));
        }

        [Fact]
        public void Multi_cards_lists_the_related_ones_adds_one_by_number_and_switches()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("multitarjetas");
            var vm = Plataforma.Vm<BeneficiariosViewModel>();
            // Waits until exactly one related card is listed, checked by its holder's name.
            Espera(() => vm.Beneficiarios?.Select(b => b.membresiaRelacion.Nombre).SequenceEqual(new[] { "Diego García López" }) == true);

            Plataforma.Ejecuta(vm.NuevoCommand);
            var agrega = Plataforma.Vm<AgregaTarjetaViewModel>();
            // A card already linked is refused by number; a card not yet linked then validates and
            // fills in its holder's name.
            Headless.Run(() => agrega.Membresia = "0738041600001004");
            Plataforma.Ejecuta(agrega.ValidarCommand);
            Espera(() => Plataforma.Dialogos.Contains("La membresía 0738041600001004 ya se encuentra asociada"));
            Headless.Run(() => agrega.Membresia = "0738041600001002");
            Plataforma.Ejecuta(agrega.ValidarCommand);
            Espera(() => agrega.Validando && agrega.Nombre == "Luis Hernández Ruiz");
            Plataforma.Ejecuta(agrega.AgregarCommand);

            // Adding returns to the list, which then holds both related cards.
            Espera(() => Plataforma.Pagina is BeneficiariosPage && vm.Beneficiarios.Count == 2);
            Plataforma.Responde(true);
            // With the confirmation answered yes, choosing the second card makes it the current
            // membership.
            Plataforma.Ejecuta(vm.Beneficiarios[1].SeleccionaCommand);
            Plataforma.Vm<MembresiaViewModel>();
            Espera(() => Almacen.MembresiaActual().NO_TARJETA == "0738041600001002");

            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // Logging in again restores the principal account, whose related list keeps both
            // cards, the earlier one first.
            Assert.Equal(new[] { 1004, 1002 }, Headless.Run(() => Almacen.MembresiaActual().MembresiasRelacion.Select(r => r.idMembresia).ToArray()));

            // Offline, a linked membership whose stored copy has no phones is still switched to.
            Headless.Run(() =>
            {
                var principal = Almacen.MembresiaPrincipal();
                foreach (var r in principal.MembresiasRelacion)
                    r.telTelefono = r.TelContactos = r.TelSinInternet = r.TelMedico = null;
                // Only the local copy is changed and saved; Wait blocks until the save ends so the
                // offline run reads it.
                return Almacen.GuardaMembresiaPrincipalAsync(principal);
            }).Wait();
            try
            {
                // Connection is restored in finally so no later test is left offline.
                Plataforma.SinConexion(true);
                Plataforma.Menu("multitarjetas");
                var lista = Plataforma.Vm<BeneficiariosViewModel>();
                Espera(() => lista.Beneficiarios?.Count == 2);
                Plataforma.Responde(true);
                // Beneficiarios[0] is the card linked first; choosing it offline must make it
                // current from the stored copy alone.
                Plataforma.Ejecuta(lista.Beneficiarios[0].SeleccionaCommand);
                Espera(() => Almacen.MembresiaActual().NO_TARJETA == "0738041600001004");
            }
            finally { Plataforma.SinConexion(false); }
        }
    }
}

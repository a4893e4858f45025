/*
 * Tests invoicing. From a membership with no invoice, the user reaches the tax data form, where
 * regimes, CFDI uses, postal code lookup and RFC prefill depend on one another. The form leads to
 * the list of memberships to bill, then confirmation and sending, after which the invoicing screen
 * holds the request. Formulario is the shared entry point and returns once three regimes have
 * loaded and the form is idle. Waits also require !IsBusy, so a step does not start during a
 * reload. Pon wraps an Action for Headless.Run, which needs a value.
 */
using System;
using System.Linq;
using cylaza.ViewModels;
using HeadlessForms;
using Xunit;

namespace cylaza.Tests.Facturacion
{
    [Collection("app")]
    public class FacturacionTests
    {
        public FacturacionTests() => Plataforma.Servidor();

        static void Pon(Action cambio) => Headless.Run(() => { cambio(); return 0; });

        /// <summary>Ana signs in, opens Facturación from the menu and taps "Ingresar datos".</summary>
        static FormularioFacturacionViewModel Formulario()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("facturacion");
            var facturacion = Plataforma.Vm<FacturacionViewModel>();
            Assert.True(Headless.Until(() => !facturacion.IsBusy));
            // A null hasFacturacion means no request yet; the last test expects it filled after
            // sending.
            Assert.Null(facturacion.hasFacturacion);
            Plataforma.Ejecuta(facturacion.IngDts);
            var v = Plataforma.Vm<FormularioFacturacionViewModel>();
            Assert.True(Headless.Until(() => v.regimenFiscal.Count == 3 && !v.IsBusy));
            return v;
        }

        /// <summary>
        /// The test passes when Formulario's own assertions hold.
        /// </summary>
        [Fact]
        public void A_membership_without_an_invoice_goes_to_the_form() => Formulario();

        [Fact]
        public void The_form_loads_regimes_and_address_prefills_a_known_RFC_and_marks_wrong_fields()
        {
            var v = Formulario();
            Pon(() => v.tipoPersona = 1);
            Assert.True(Headless.Until(() => v.regimenFiscal.Any(r => r.claveRegimenFiscal == 601) && !v.IsBusy));
            // Person type 1 must give an RFC size of 12 and isPersonaFisica false, with three
            // regimes; 12 is the RFC length for a legal entity, one shorter than for an
            // individual.
            Assert.Equal((12, false, 3), (v.sizeRFC, v.isPersonaFisica, v.regimenFiscal.Count));
            Pon(() => v.tipoPersona = 0);
            Assert.True(Headless.Until(() => v.regimenFiscal.Any(r => r.claveRegimenFiscal == 612) && !v.IsBusy));
            Pon(() => v.regimen = 1);
            // Regime index 1 must yield these four CFDI uses, in this order.
            Assert.Equal(new[] { "G01", "G03", "D01", "S01" }, v.usosCFDI.Select(u => u.claveUsoCFDI));

            // Postal code 64000 fills municipality, state and two neighbourhoods; 99999 finds none
            // and a dialog says so.
            Pon(() => v.codigoPostal = "64000");
            Assert.True(Headless.Until(() => v.municipio == "Monterrey" && !v.IsBusy));
            Assert.Equal(("Nuevo León", 2), (v.estado, v.colonias.Count));
            Pon(() => v.codigoPostal = "99999");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("No se encontraron colonias")));

            // A malformed RFC with the e-mail still unset fails validation, while the postal code
            // passes, so Enviar shows "Verifica los datos".
            Pon(() => v.RFC = "GAM-850214");
            Plataforma.Ejecuta(v.Enviar);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Verifica los datos")));
            Assert.Equal((true, true, false), (v.RFCValid.HasError, v.EmailValid.HasError, v.CodigoPostalValid.HasError));

            // A known 13-character RFC prefills name, surname, e-mail, municipality, CFDI use and
            // neighbourhood, replacing the earlier postal code data; Enviar then opens the list
            // containing the first membership.
            Pon(() => v.RFC = "GAMA850214AB1");
            Assert.True(Headless.Until(() => v.email == "ana.garcia@correo.example" && !v.IsBusy));
            Assert.Equal(("Ana", "García", "Pachuca de Soto"), (v.nombreRazonSocial, v.ApellidoPaterno, v.municipio));
            Assert.Equal(("D01", "Periodistas", 2), (v.usosCFDI[v.CFDI].claveUsoCFDI, v.colonias[v.coloniaSelected].colonia, v.colonias.Count));
            Plataforma.Ejecuta(v.Enviar);
            var l = Plataforma.Vm<ListaMembresiasFacturablesViewModel>();
            Assert.True(Headless.Until(() => l.membresias.Any(m => m.membresia == "0738041600001001")));
        }

        [Fact]
        public void A_form_whose_neighbourhoods_did_not_load_is_marked_and_not_sent()
        {
            var v = Formulario();
            Pon(() => v.RFC = "GAMA850214AB1");
            Assert.True(Headless.Until(() => v.email != null && v.colonias.Count > 0 && !v.IsBusy));
            // After the prefill, 99999 leaves no neighbourhoods, and sending must fail even with
            // the rest filled.
            Pon(() => v.codigoPostal = "99999");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("No se encontraron colonias") && !v.IsBusy));
            Plataforma.Ejecuta(v.Enviar);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Verifica los datos")), Plataforma.Dialogos);
            Plataforma.Libre(v);

            // The regimes of the other person type get no reply: no regime can be chosen.
            Plataforma.Cae("ObtenRegimenFiscalCFDI");
            // After Cae, switching the person type must empty the regimes; the second "Verifica
            // los datos" (Split gives 3 parts) must then come with RegimenFiscalValid in error.
            Pon(() => v.tipoPersona = 1);
            Assert.True(Headless.Until(() => v.regimenFiscal.Count == 0 && !v.IsBusy));
            Plataforma.Ejecuta(v.Enviar);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Split("Verifica los datos").Length == 3), Plataforma.Dialogos);
            Assert.True(v.RegimenFiscalValid.HasError);
            Plataforma.Libre(v);
        }

        [Fact]
        public void The_list_adds_checked_memberships_removes_confirms_edits_and_sends_the_request()
        {
            var v = Formulario();
            Pon(() => v.RFC = "GAMA850214AB1");
            Assert.True(Headless.Until(() => v.email != null && v.colonias.Count > 0 && !v.IsBusy));
            Plataforma.Ejecuta(v.Enviar);
            var l = Plataforma.Vm<ListaMembresiasFacturablesViewModel>();
            Assert.True(Headless.Until(() => l.membresias.Count == 1 && !l.IsBusy));
            // Each number is added in turn and the list waited idle. The one ending 1005 is
            // refused as not bought in the app, so only 1002 and 1004 join 1001.
            foreach (var numero in new[] { "0738041600001005", "0738041600001002", "0738041600001004" })
            {
                Pon(() => l.membresia = numero);
                Plataforma.Ejecuta(l.agregaMembresia);
                Assert.True(Headless.Until(() => !l.IsBusy));
            }
            Assert.Contains("no fue comprada en la app", Plataforma.Dialogos);
            Assert.Equal(new[] { "0738041600001001", "0738041600001002", "0738041600001004" }, l.membresias.Select(m => m.membresia));

            // Removing index 1 (1002) leaves two to confirm. EditaMembresias leaves confirmation,
            // so ConfirmarFacturas must run again before EnviarFacturas.
            Plataforma.Ejecuta(l.EliminarMembresia, l.membresias[1]);
            Plataforma.Ejecuta(l.ConfirmarFacturas);
            Assert.True(l.isConfirmacion);
            Assert.Equal(2, l.membresiasConfirmacion.Count);
            Assert.Contains("GAMA850214AB1", l.textoConfirmacion);
            Plataforma.Ejecuta(l.EditaMembresias);
            Assert.False(l.isConfirmacion);
            Plataforma.Ejecuta(l.ConfirmarFacturas);
            Plataforma.Ejecuta(l.EnviarFacturas);

            var f = Plataforma.Vm<FacturacionViewModel>();
            Assert.True(Headless.Until(() => f.hasFacturacion != null), Plataforma.Dialogos);
            Assert.Contains("0738041600001001-Ana García Morales", f.hasFacturacion);
            // The sent dialog lists the remaining numbers one per line.
            Assert.Contains("Se ha solicitado la factura para las membresías:\n0738041600001001\n0738041600001004", Plataforma.Dialogos);
        }
    }
}

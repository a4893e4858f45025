/*
 * Loads the invoice status of the current membership when the page opens and lets the user call
 * support or go on to the invoice form. InitializeAsync asks the orquestador service about the
 * trimmed card number. It sets hasFacturacion only when the response carries an error text and its
 * message says an invoice was already requested. IngresaDatos shows a reminder to check the tax
 * data, then navigates to the invoice form with the trimmed card number as its parameter.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class FacturacionViewModel : ViewModelBase
	{
		readonly IOrquestadorService orquestadorService;
		readonly IStorageService storageService;
		RegistroError ac = new RegistroError();

        public FacturacionViewModel()
        {
			storageService = ContainerService.Resolve<IStorageService>();
			orquestadorService = ContainerService.Resolve<IOrquestadorService>();

		}

        public string Texto
        {
            get
            {
                // Fixed help text that tells the user to register invoice data from the menu.
                return "Si realizaste la compra de tu membresía por esta vía y requieres factura, por favor ingresa al menú para registrar tus datos.";
            }
        }

        /// <summary>
        /// Stays null unless an earlier invoice request is detected.
        /// </summary>
        private string _hasFacturacion;
        public string hasFacturacion
        {
            get { return _hasFacturacion; }
            set
            {
                _hasFacturacion = value;
                RaisePropertyChanged(() => hasFacturacion);
            }
        }


        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
            Membresia membresiaActual = storageService.MembresiaActual();
            try
            {
                // Reading the card number happens inside the try, so a missing stored membership
                // is logged here instead of being thrown to the caller.
                RemoteResponseDTO result = await orquestadorService.ConsultaFactura(membresiaActual.NO_TARJETA.Trim());
                // A non-empty Descripcion or Description marks the "not available" path; the
                // message is then read from Datos, which is cast to OrquestadorResponse, and a
                // cast failure also lands in the catch.
                if (!string.IsNullOrEmpty(result.Error.Descripcion) || !string.IsNullOrEmpty(result.Error.Description))
                {
                    // The message is upper-cased before the search, so the phrase matches whatever
                    // its original casing.
                    if (((OrquestadorResponse)result.Datos).mensaje.ToUpper().Contains("YA CUENTA CON FACTURA SOLICITADA"))
                    {
                        // The text joins the trimmed card number and card name with a hyphen.
                        hasFacturacion = "Se ha solicitado la factura para membresia " + membresiaActual.NO_TARJETA.Trim()+"-"+membresiaActual.NOMBRE_TARJETA.Trim();
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.ToString());
                ac.RegistroAppCenter(ee);
            }
            // Runs after both success and a caught exception, so the busy indicator is always
            // cleared.
            IsBusy = false;


        }

        public ICommand LlamaCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Llama();
                });
            }
        }
        private async Task Llama()
        {
            try
            {
                // A failed dial request is only logged; the user is shown nothing.
                Device.OpenUri(new Uri("tel:5550000002"));
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        public ICommand IngDts
        {
            get
            {
                return new Command(async () =>
                {
                    await IngresaDatos();
                });
            }
        }

        private async Task IngresaDatos()
        {
         await   UserDialogs.Instance.AlertAsync("Verifica que los datos capturados  coincidan con tu constancia de situación fiscal actualizada.","Aviso","Aceptar");
            // A fresh read of the stored membership is made here, not the one used in
            // InitializeAsync.
            await navigationService.ProcessAction("formulario_facturacion", new[] { storageService.MembresiaActual().NO_TARJETA.Trim() });
        }
    }
}

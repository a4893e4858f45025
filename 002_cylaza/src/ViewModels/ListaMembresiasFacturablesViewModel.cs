/*
 * Collects memberships to invoice with the tax data passed as DireccionFiscalMembresias.
 * InitializeAsync and the add command check each number with ConsultaMembresiaFacturable and keep
 * only the allowed ones. Confirmar copies the facturable ones into membresiasConfirmacion together
 * with a summary of the invoice holder. Enviar sends one SolicitaFactura per membership, reusing
 * the same direccion object filled with each membership's number and id. The closing alert lists
 * requested and refused memberships, and the app moves to invoicing only when at least one was
 * requested.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using Xamarin.Forms;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Orquestador;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Memberships to invoice with the tax data of the form: each one checked for eligibility,
    /// the chosen ones confirmed, then one invoice request per membership.
    /// </summary>
    public class ListaMembresiasFacturablesViewModel : ViewModelBase
    {
        readonly IOrquestadorService orquestadorService;
        RegistroError ac = new RegistroError();
        /// <summary>
        /// Set only by InitializeAsync and shared by Confirmar and Enviar; while sending, its
        /// direccion is overwritten for each membership.
        /// </summary>
        DireccionFiscalMembresias datos;

        public ListaMembresiasFacturablesViewModel()
        {
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
        }

        /// <summary>
        /// Switches between editing and confirming; EditaMembresias goes back to editing without
        /// clearing either list.
        /// </summary>
        private bool _isConfirmacion;
        public bool isConfirmacion
        {
            get => _isConfirmacion;
            set
            {
                _isConfirmacion = value;
                RaisePropertyChanged(() => isConfirmacion);
            }
        }

        private bool _isMembresiaPosterior;
        public bool isMembresiaPosterior
        {
            get => _isMembresiaPosterior;
            set
            {
                _isMembresiaPosterior = value;
                RaisePropertyChanged(() => isMembresiaPosterior);
            }
        }

        /// <summary>
        /// The number typed in the add field; it is cleared only after that number is accepted.
        /// </summary>
        private string _membresia;
        public string membresia
        {
            get => _membresia;
            set
            {
                _membresia = value;
                RaisePropertyChanged(() => membresia);
            }
        }

        private string _textoConfirmacion;
        public string textoConfirmacion
        {
            get => _textoConfirmacion;
            set
            {
                _textoConfirmacion = value;
                RaisePropertyChanged(() => textoConfirmacion);
            }
        }

        /// <summary>
        /// Every accepted number; Agrega is the only place that adds to it.
        /// </summary>
        public ObservableCollection<MembresiaFacturable> membresias { get; } = new ObservableCollection<MembresiaFacturable>();

        private ObservableCollection<MembresiaFacturable> _membresiasConfirmacion = new ObservableCollection<MembresiaFacturable>();
        public ObservableCollection<MembresiaFacturable> membresiasConfirmacion
        {
            get => _membresiasConfirmacion;
            set
            {
                _membresiasConfirmacion = value;
                RaisePropertyChanged(() => membresiasConfirmacion);
            }
        }

        public ICommand agregaMembresia => new Command(async () => await AgregaMembresia());
        /// <summary>
        /// The row is removed from both lists, so it also leaves an open confirmation.
        /// </summary>
        public ICommand EliminarMembresia => new Command<MembresiaFacturable>(m => { membresias.Remove(m); membresiasConfirmacion.Remove(m); });
        public ICommand ConfirmarFacturas => new Command(async () => await Confirmar());
        public ICommand EditaMembresias => new Command(() => isConfirmacion = false);
        public ICommand EnviarFacturas => new Command(async () => await Enviar());

        public override async Task InitializeAsync(object navigationData)
        {
            // An argument of another type leaves datos null, and then no numbers are preloaded.
            datos = navigationData as DireccionFiscalMembresias;
            isMembresiaPosterior = true;
            IsBusy = true;
            // Numbers are checked one after another, so each refusal alert shows in turn.
            foreach (var numero in datos?.membresias ?? new string[0])
                await Agrega(numero);
            IsBusy = false;
        }

        private async Task AgregaMembresia()
        {
            if (string.IsNullOrWhiteSpace(membresia))
                return;
            IsBusy = true;
            if (await Agrega(membresia))
                membresia = string.Empty;
            IsBusy = false;
        }

        /// <summary>
        /// Adds the membership when the service allows invoicing it; otherwise tells why.
        /// </summary>
        private async Task<bool> Agrega(string numero)
        {
            try
            {
                // The number is trimmed both for the query and when stored, so " 1234 " is kept as
                // "1234".
                RemoteResponseDTO response = await orquestadorService.ConsultaMembresiaFacturable(numero.Trim());
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.ErrorDescription, "Atención", "OK");
                    return false;
                }
                // The answer is JSON in mensaje; when banPermiteFactura is false, the service's
                // own message is shown and the number is skipped.
                var respuesta = JsonConvert.DeserializeObject<ResponseMembresiaFacturable>(((OrquestadorResponse)response.Datos).mensaje);
                if (!respuesta.datos.banPermiteFactura)
                {
                    await dialogService.ShowAlertAsync(respuesta.mensaje, "Atención", "OK");
                    return false;
                }
                // Accepted entries start as facturable, and Confirmar keeps only entries that
                // still are.
                membresias.Add(new MembresiaFacturable { membresia = numero.Trim(), idMembresia = respuesta.datos.idMembresia, titular = respuesta.datos.titular, isFacturable = true });
                return true;
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
                return false;
            }
        }

        private async Task Confirmar()
        {
            // A new collection is built from the facturable entries; three entries with one not
            // facturable give two.
            membresiasConfirmacion = new ObservableCollection<MembresiaFacturable>(membresias.Where(m => m.isFacturable));
            var d = datos.direccion;
            // Trim applies only to the name part, so an empty apellidoMaterno leaves no trailing
            // space before ", RFC" is added.
            textoConfirmacion = $"Factura a nombre de {d.nombreRazonSocial} {d.apellidoPaterno} {d.apellidoMaterno}".Trim() + $", RFC {d.rfc}";
            isConfirmacion = true;
        }

        /// <summary>
        /// One request per confirmed membership; the ones the service refuses are told with its reason.
        /// </summary>
        private async Task Enviar()
        {
            IsBusy = true;
            string solicitadas = string.Empty, rechazadas = string.Empty;
            // Every request reuses datos.direccion, so its membresia and idMembresia must be set
            // right before each call.
            foreach (var m in membresiasConfirmacion)
            {
                datos.direccion.membresia = m.membresia;
                datos.direccion.idMembresia = m.idMembresia;
                try
                {
                    RemoteResponseDTO response = await orquestadorService.SolicitaFactura(datos.direccion);
                    // A service error records the number with its reason; an exception records
                    // only the number.
                    if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                        rechazadas += $"\n{m.membresia}: {response.Error.ErrorDescription}";
                    else
                        solicitadas += $"\n{m.membresia}";
                }
                catch (Exception e)
                {
                    ac.RegistroAppCenter(e);
                    rechazadas += $"\n{m.membresia}";
                }
            }
            IsBusy = false;
            // With no success at all only the refusals are listed and the page stays; otherwise
            // both lists are shown and the app moves to invoicing.
            if (solicitadas == string.Empty)
            {
                await dialogService.ShowAlertAsync("No se pudo solicitar la factura" + rechazadas, "Atención", "OK");
                return;
            }
            await dialogService.ShowAlertAsync("Se ha solicitado la factura para las membresías:" + solicitadas
                + (rechazadas == string.Empty ? "" : "\nNo se pudo solicitar para:" + rechazadas), "Facturación", "OK");
            await navigationService.ProcessAction("facturacion");
        }
    }
}

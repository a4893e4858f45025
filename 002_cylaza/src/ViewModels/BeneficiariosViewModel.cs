/*
 * Lists the memberships related to the current one and lets the user switch which membership is
 * current. CargaOpciones wraps each related membership in a MembresiaRelacionContainer whose
 * command calls back into Selecciona. Selecciona logs in as that membership and stores the result
 * as the current membership. When the login reports no internet, it builds the membership from the
 * copy kept in the principal's relation list instead. Regresar restores the principal as current,
 * and every successful switch then navigates to the main page.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using Xamarin.Forms;
using cylaza.Model;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;

namespace cylaza.ViewModels
{
    public class BeneficiariosViewModel: ViewModelBase
    {
        private IStorageService storageService;
        private IOrquestadorService orquestadorService;
        private bool _principal;

		public BeneficiariosViewModel()
        {
            storageService= ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
        }

        /// <summary>
        /// True when the current membership is the principal one; InitializeAsync sets it.
        /// </summary>
        public bool Principal
        {
            get
            {
                return _principal;
            }
            set
            {
                _principal = value;
                RaisePropertyChanged(() => Principal);
            }
        }

        /// <summary>
        /// Backing store for Beneficiarios. Assigning this directly skips the change notification
        /// that the Beneficiarios setter raises.
        /// </summary>
        public ObservableCollection<MembresiaRelacionContainer> _beneficiarios { get; set; }

        public ObservableCollection<MembresiaRelacionContainer> Beneficiarios
        {
            get
            {
                return _beneficiarios;
            }
            set
            {
                _beneficiarios = value;
                RaisePropertyChanged(() => Beneficiarios);
            }
        }

        public ICommand CargaOpcionesCommand => new Command(async () => await CargaOpciones());
        private async Task CargaOpciones()
        {
            // A fresh collection is built and assigned at the end, so the binding is replaced with
            // one notification instead of item by item. When there are no related memberships, the
            // list is empty.
            ObservableCollection<MembresiaRelacionContainer> beneficiarios = new ObservableCollection<MembresiaRelacionContainer>();
            if (storageService.MembresiaActual().MembresiasRelacion != null)
            {
                foreach (MembresiaRelacion membresiaRel in storageService.MembresiaActual().MembresiasRelacion)
                {
                        // Each container keeps a reference to this view model so that its command
                        // can call Selecciona.
                        beneficiarios.Add(new MembresiaRelacionContainer(membresiaRel, this));
                }
            }
            Beneficiarios = beneficiarios;

        }

        public override async Task InitializeAsync(object navigationData)
        {
            Membresia membresiaPrincipal = storageService.MembresiaPrincipal();
            Membresia membresiaSeleccionada = storageService.MembresiaActual();
            // Memberships are compared by idMembresia, not by object identity.
            Principal = membresiaSeleccionada.idMembresia == membresiaPrincipal.idMembresia;


        }

        public ICommand NuevoCommand => new Command(async () => await Nuevo());
        private async Task Nuevo()
        {
            // Opens the screen that links another membership.
            await navigationService.ProcessAction("agrega_tarjeta");
        }

        public ICommand RegresarCommand => new Command(async () => await Regresar());
        private async Task Regresar()
        {
            // If the user declines, the current membership and the page stay unchanged.
            Boolean respuesta = await dialogService.ShowConfirmAsync("¿Desea seleccionar la membresía principal?", "Confirmación");
            if (respuesta) {
                Membresia membresiaPrincipal = storageService.MembresiaPrincipal();
                await storageService.GuardaMembresiaActualAsync(membresiaPrincipal);
                // Navigation to main happens only after the principal has been saved as current.
                await navigationService.ProcessAction("main");
			}
        }

        public async Task Selecciona(MembresiaRelacion membresiaRelacion)
        {
            Boolean seleccionaMem = await dialogService.ShowConfirmAsync("¿Desea seleccionar esta membresía?", "Confirmación");
            if (seleccionaMem)
            {
                LoginData loginData = new LoginData();
                // A null or empty email or pin becomes an empty string. The membership number is
                // sent only when both are empty; a relation with a pin but no email logs in with
                // that pin and an empty number.
                loginData.Email = String.IsNullOrEmpty(membresiaRelacion.correo) ? "" : membresiaRelacion.correo;
                loginData.Pin = String.IsNullOrEmpty(membresiaRelacion.pin) ? "" : membresiaRelacion.pin;
                loginData.Membresia = (String.IsNullOrEmpty(membresiaRelacion.pin) && String.IsNullOrEmpty(membresiaRelacion.correo)) ?  membresiaRelacion.Membresia : "";
                loginData.idAplicacion = App.idAplicacion;

                IsBusy = true;
                RemoteResponseDTO response = await orquestadorService.Login(loginData);
                IsBusy = false;
                // Without internet, the relation is looked up by idMembresia in the principal's
                // stored list and copied into a new current membership, so the switch works
                // offline from stored data.
                if (response.Error != null && response.Error.No == ErrorCode.NO_INTERNET)
                {
                    foreach (MembresiaRelacion membresia in storageService.MembresiaPrincipal().MembresiasRelacion)
                    {
                        if (membresia.idMembresia == membresiaRelacion.idMembresia)
                        {
                            Membresia membresiaActual = new Membresia();
                            membresiaActual.idMembresia = membresia.idMembresia;
                            membresiaActual.NO_TARJETA = membresia.Membresia;
                            membresiaActual.NOMBRE_TARJETA = membresia.Nombre;
                            membresiaActual.EMAIL = membresia.correo;
                            membresiaActual.pin = membresia.pin;
                            // Phone fields missing from the stored copy stay null.
                            membresiaActual.telTelefono = membresia.telTelefono?.Trim();
                            membresiaActual.idSocio = membresia.idSocio;
                            membresiaActual.FECHA_NACIMIENTO = membresia.FECHA_NACIMIENTO;
                            membresiaActual.FECHA_VIGENCIA = membresia.FECHA_VIGENCIA;
                            membresiaActual.idProgramaVenta = membresia.idProgramaVenta;
                            membresiaActual.Producto = membresia.Producto;
                            membresiaActual.IMG = membresia.IMG;
                            membresiaActual.IMG2 = membresia.IMG2;
                            membresiaActual.TelEmergencia = membresia.TelEmergencia;
                            membresiaActual.TelContactos = membresia.TelContactos?.Trim();
                            membresiaActual.TelSinInternet = membresia.TelSinInternet?.Trim();
                            membresiaActual.TelMedico = membresia.TelMedico?.Trim();
                            // The return skips the error alert below. If no stored relation
                            // matches, the no-internet error falls through to that alert.
                            await storageService.GuardaMembresiaActualAsync(membresiaActual);
                            await navigationService.ProcessAction("main");
                            return;
                        }
                    }
                }
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    // Here Descripcion is preferred over Description, and the number follows
                    // without a space, for example "X(3)".
                    string message = String.IsNullOrEmpty(response.Error.Descripcion) ? response.Error.Description : response.Error.Descripcion;
                    await dialogService.ShowAlertAsync(string.Format("{0}({1})", message, response.Error.No), "Atención", "OK");
                    return;
                }
                OrquestadorResponse loginResp = (OrquestadorResponse)response.Datos;
                // As in AgregaTarjetaViewModel, the membership arrives as JSON in mensaje. Here it
                // replaces the stored current membership.
                Membresia membresiaNueva = JsonConvert.DeserializeObject<Membresia>(loginResp.mensaje);
                await storageService.GuardaMembresiaActualAsync(membresiaNueva);
                await navigationService.ProcessAction("main");
            }
        }
    }

    /// <summary>
    /// Binds one related membership to a list row and forwards the row's select command to the
    /// owning BeneficiariosViewModel.Selecciona.
    /// </summary>
    public class MembresiaRelacionContainer
    {
        public BeneficiariosViewModel viewModel;
        public MembresiaRelacion membresiaRelacion { get; set; }

        public MembresiaRelacionContainer(MembresiaRelacion membresiaRelacion, BeneficiariosViewModel viewModel)
        {
            this.membresiaRelacion = membresiaRelacion;
            this.viewModel = viewModel;
        }

        public ICommand SeleccionaCommand => new Command(async () => await Selecciona());
        private async Task Selecciona()
        {
            await viewModel.Selecciona(membresiaRelacion);
        }

    }
}

/*
 * Links another membership to the principal one in two steps. Validar logs in with only the typed
 * membership number, rejects a membership that is already linked, and switches the screen from
 * capture mode to confirmation mode with the card's name shown; Limpiar switches back. Agregar
 * asks the server to associate the validated membership, appends it to the principal's relation
 * list, and saves the result as both the principal and the current membership. Agregar relies on
 * membresiaObj, which only a successful Validar fills.
 */
using System;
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
    public class AgregaTarjetaViewModel: ViewModelBase
    {
        private IStorageService storageService;
        private IOrquestadorService orquestadorService;
        /// <summary>
        /// Capturando and Validando work as a pair of screen modes. Validar turns capture off and
        /// confirmation on; Limpiar and a successful Agregar turn them back.
        /// </summary>
        private bool _capturando;
        private bool _validando;

        public AgregaTarjetaViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            Capturando = true;
            // The principal membership is read once here. Validar checks for duplicates against
            // it, and Agregar extends and saves this same object.
            membresiaPrincipal = storageService.MembresiaPrincipal();
        }

        string _membresia;

        public string Membresia
        {
            get
            {
                return _membresia;
            }
            set
            {
                _membresia = value;
                RaisePropertyChanged(() => Membresia);
            }
        }


        /// <summary>
        /// Holds the membership returned by the last successful Validar; Agregar reads its id and
        /// its fields.
        /// </summary>
        Membresia membresiaObj;
        Membresia membresiaPrincipal;
        string _nombre;

        public string Nombre
        {
            get
            {
                return _nombre;
            }
            set
            {
                _nombre = value;
                RaisePropertyChanged(() => Nombre);
            }
        }

        public bool Capturando
        {
            get
            {
                return _capturando;
            }
            set
            {
                _capturando = value;
                RaisePropertyChanged(() => Capturando);
            }
        }

        public bool Validando
        {
            get
            {
                return _validando;
            }
            set
            {
                _validando = value;
                RaisePropertyChanged(() => Validando);
            }
        }

        public ICommand ValidarCommand => new Command(async () => await Validar());

        


        private async Task Validar()
        {
            LoginData loginData = new LoginData();
            // A null or empty number stops here, before any network call.
            if (String.IsNullOrEmpty(Membresia))
            {
                await dialogService.ShowAlertAsync("Capture membresía", "Atención", "OK");
                return;
            }
            // Email and pin are sent empty, so the login uses the membership number alone.
            loginData.Email = "";
            loginData.Pin = "";
            loginData.Membresia = Membresia;
            loginData.idAplicacion = App.idAplicacion;

            IsBusy = true;
            RemoteResponseDTO response = await orquestadorService.Login(loginData);
            IsBusy = false;


            // A response with no Error object counts as success. The alert shows Description, or
            // Descripcion when Description is empty, followed by the error number in parentheses:
            // message "X" with number 3 shows "X (3)".
            if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
            {
                String message= String.IsNullOrEmpty(response.Error.Description) ? response.Error.Descripcion: response.Error.Description;
                await dialogService.ShowAlertAsync(string.Format("{0} ({1})",message, response.Error.No), "Atención", "OK");
                return;
            }

            OrquestadorResponse loginResp = (OrquestadorResponse)response.Datos;
            // The login result carries the membership as JSON text in mensaje.
            membresiaObj = JsonConvert.DeserializeObject<Membresia>(loginResp.mensaje);

            Boolean existe = false;
            // Duplicates are detected by idMembresia among the memberships already related to the
            // principal.
            foreach (MembresiaRelacion membresiaRel in membresiaPrincipal.MembresiasRelacion)
            {
                if (membresiaRel.idMembresia == membresiaObj.idMembresia)
                {
                    existe = true;
                    break;
                }
            }
            if (existe) {
                await dialogService.ShowAlertAsync("La membresía "+ membresiaObj.NO_TARJETA.Trim()+ " ya se encuentra asociada", "Atención", "OK");
                return;
            }

            Nombre = membresiaObj.NOMBRE_TARJETA;
            Capturando = false;
            Validando = true;
        }

        public ICommand LimpiarCommand => new Command(async () => await Limpiar());

        private async Task Limpiar()
        {
            Capturando = true;
            Validando = false;
        }

        public ICommand AgregarCommand => new Command(async () => await Agregar());

        private async Task Agregar()
        {
            IsBusy = true;
            // The server links the validated membership to the principal by their ids. The local
            // copy is updated only after this call succeeds.
            RemoteResponseDTO response=  await orquestadorService.AsociaMembresia(membresiaPrincipal.idMembresia, membresiaObj.idMembresia);
            IsBusy = false;

            if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
            {
                // Unlike Validar, this alert shows only Description, with no error number.
                await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                return;
            }

            await dialogService.ShowAlertAsync("Membresía asociada", "Atención", "OK");
            Capturando = true;
            Validando = false;

            // Builds the stored relation from the validated membership and trims the card number
            // and the email.
            MembresiaRelacion membresiaRelacion = new MembresiaRelacion() { 
                idMembresia = membresiaObj.idMembresia,
                Nombre = membresiaObj.NOMBRE_TARJETA,
                Membresia = membresiaObj.NO_TARJETA.Trim(),
                correo = membresiaObj.EMAIL.Trim(),
                pin = membresiaObj.pin,
                telTelefono = membresiaObj.telTelefono,
                idSocio = membresiaObj.idSocio,
                FECHA_NACIMIENTO = membresiaObj.FECHA_NACIMIENTO,
                FECHA_VIGENCIA = membresiaObj.FECHA_VIGENCIA,
                idProgramaVenta = membresiaObj.idProgramaVenta,
                Producto = membresiaObj.Producto,
                IMG = membresiaObj.IMG,
                IMG2 = membresiaObj.IMG2,
                TelEmergencia=membresiaObj.TelEmergencia,
                TelContactos=membresiaObj.TelContactos,
                TelSinInternet=membresiaObj.TelSinInternet,
                TelMedico= membresiaObj.TelMedico
            };

            // The relation array grows by copying into a new array one slot longer. With two
            // existing relations, they go to indexes 0 and 1 and the new one goes to index 2.
            MembresiaRelacion[] membRelArray = new MembresiaRelacion[membresiaPrincipal.MembresiasRelacion.Length + 1];
            int i = 0;
            foreach (MembresiaRelacion membresiaR in membresiaPrincipal.MembresiasRelacion)
            {
                membRelArray[i++] = membresiaR;
            }
            membRelArray[i++] = membresiaRelacion;
            membresiaPrincipal.MembresiasRelacion = membRelArray;

            // The extended principal is also saved as the current membership, so the current
            // selection becomes the principal before the page closes.
            await storageService.GuardaMembresiaPrincipalAsync(membresiaPrincipal);
            await storageService.GuardaMembresiaActualAsync(membresiaPrincipal);
            await navigationService.PopPage();
        }

    }
}

/*
 * Signs a user in by membership number alone after they accept the terms. Ingresar checks
 * acceptance and a non-empty membership, then calls the orchestrator's Login with empty email and
 * PIN. On success it stores the returned membership as both the current and the principal
 * membership before moving to the main action. The other commands open the legal documents through
 * the web action or go back one page.
 */
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using cylaza.Model;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;


namespace cylaza.ViewModels
{
    public class RegistroAseguradoraViewModel : ViewModelBase
    {
        private IStorageService storageService;
        private IOrquestadorService orquestadorService;
        private bool _acepta;
        private string _membresia;

        public RegistroAseguradoraViewModel()
        {
                storageService = ContainerService.Resolve<IStorageService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();

            // Both start unset, so the user must tick the terms and type a membership before
            // Ingresar proceeds.
            Acepta = false;
            Membresia = "";
        }

        public bool Acepta
        {
            set
            {
                _acepta = value;
                RaisePropertyChanged(() => Acepta);
            }
            get
            {
                return _acepta;
            }
        }


        public string Membresia
        {
            set
            {
                _membresia = value;
                RaisePropertyChanged(() => Membresia);
            }
            get
            {
                return _membresia;
            }
        }

        public ICommand MuestraDocumentosCommand
        {
            get
            {
                return new Command(async () => { await MuestraDocumentos(); });
            }
        }

        private async Task MuestraDocumentos()
        {
            // Opens the legal documents page through the navigation service's web action.
            await navigationService.ProcessAction("web", "https://www.legal.example/legales/legales.html");
        }

        public ICommand CancelarCommand
        {
            get
            {
                return new Command(async () => { await Cancelar(); });
            }
        }

        private async Task Cancelar()
        {
            await navigationService.PopPage();
        }


        public ICommand IngresarCommand
        {
            get
            {
                return new Command(async () => { await Ingresar(); });
            }
        }

        private async Task Ingresar()
        {
            // Acceptance is checked first, so when both inputs are missing only the terms alert
            // shows.
            if (Acepta == false)
            {
                await dialogService.ShowAlertAsync("Acepte términos, condiciones y privacidad", "Atención", "OK");
                return;
            }

            LoginData login = new LoginData();

            if(Membresia == "")
            {
                await dialogService.ShowAlertAsync("Capture membresía", "Atención", "OK");
                return;
            }


            // Email and PIN are sent empty; the membership number and the app id are the only data
            // used to sign in.
            login.Email = "";
            login.Pin = "";
            login.Membresia = Membresia;
            login.idAplicacion = App.idAplicacion;


            IsBusy = true;
            var remoteResponse = await orquestadorService.Login(login);
            IsBusy = false;

            // Only an Error whose No differs from NO_ERROR counts as failure; a null Error is
            // treated as success.
            if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
            {
                // Shows the description with the error number appended, or a fixed "Datos
                // inválidos" alert when both description fields are empty.
                string message = String.IsNullOrEmpty(remoteResponse.Error.Descripcion) ? remoteResponse.Error.Description : remoteResponse.Error.Descripcion;

                if (!String.IsNullOrEmpty(message))
                {
                    await dialogService.ShowAlertAsync(
                        String.Format("{0}({1})", message, remoteResponse.Error.No), "Atención", "OK");
                }
                else
                {
                    await dialogService.ShowAlertAsync("Datos inválidos. 00", "Atención", "OK");
                }

                return;
            }

            //datos del usuario
            OrquestadorResponse orq = (OrquestadorResponse)remoteResponse.Datos;
            // The membership record arrives as JSON in mensaje.
            Membresia membresia = JsonConvert.DeserializeObject<Membresia>(orq.mensaje);
            // The PIN is cleared before the record is saved to storage.
            membresia.pin = "";

            // The same record becomes both the current and the principal membership; both saves
            // finish before navigating.
            await storageService.GuardaMembresiaActualAsync(membresia);
            await storageService.GuardaMembresiaPrincipalAsync(membresia);

            await navigationService.ProcessAction("main");
        }

    }
}

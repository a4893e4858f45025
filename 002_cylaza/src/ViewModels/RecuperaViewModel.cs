/*
 * Drives a three-step PIN recovery screen. Enviar sends the typed email to the orchestrator
 * service and, on success, deserializes the returned Recupera record and sets Captura so the view
 * shows code entry. Verificar compares the typed code with the code in that record, without any
 * server call, and sets CapturaPin to reveal the new-PIN fields. Actualiza hashes the new PIN with
 * MD5, asks the service to update the membership and then navigates to login. All three commands
 * share the recupera field, so Verificar and Actualiza rely on Enviar having succeeded first.
 */
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using cylaza.Helpers;
using cylaza.Model;
using cylaza.Services.Crypto;
using cylaza.Services.Orquestador;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class RecuperaViewModel : ViewModelBase
    {
        /****
         * 
         * Declaración de las propiedades que contendran 
         * los valores a capturar y los datos que se muestran
         * en el IU
         * 
         * 
         *********/
        private IOrquestadorService orquestadorService;
        private ICryptoService cryptoService;
        private string _email;
        private string _pin;
        private bool _captura;
        private string _textoCaptura;
        private string _codigo;
        /// <summary>
        /// Recovery record returned by the service in Enviar; holds the expected code and the
        /// membership data later used to update the PIN.
        /// </summary>
        private Recupera recupera;
        private bool _capturaPin;
        private string _pin2;

        //Para el registro de eventos de errores no controlados
        private Services.AppCenter.RegistroError ac = new Services.AppCenter.RegistroError();

        /****
         * 
         * Constructor que contiene la inicialización de las propiedades
         * para el correcto funcionamiento de las variables
         * 
         * 
         *******/
        public RecuperaViewModel()
        {
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();

            // Starting from "" rather than null makes an untouched email field hit the empty check
            // in Enviar.
            Email = "";
            Captura = false;
            CapturaPin = false;
        }

        public string Pin
        {
            set
            {
                _pin = value;
                RaisePropertyChanged(() => Pin);
            }
            get
            {
                return _pin;
            }
        }

        public string Pin2
        {
            set
            {
                _pin2 = value;
                RaisePropertyChanged(() => Pin2);
            }
            get
            {
                return _pin2;
            }
        }


        public bool Captura
        {
            set
            {
                _captura = value;
                RaisePropertyChanged(() => Captura);
            }
            get
            {
                return _captura;
            }
        }

        //Muestra la captura de la recuperación
        public bool Recuperando => true;

        public bool CapturaPin
        {
            set
            {
                _capturaPin = value;
                RaisePropertyChanged(() => CapturaPin);
            }
            get
            {
                return _capturaPin;
            }
        }

        public string Codigo
        {
            set
            {
                _codigo = value;
                RaisePropertyChanged(() => Codigo);
            }
            get
            {
                return _codigo;
            }
        }

        public string TextoCaptura
        {
            set
            {
                _textoCaptura = value;
                RaisePropertyChanged(() => TextoCaptura);
            }
            get
            {
                return _textoCaptura;
            }
        }


        public string Email
        {
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
            get
            {
                return _email;
            }
        }


        /****
         * 
         * Definción y control de los botones y de las
         * acciones que ejecutaran.
         * Al iniciar el código registra el comando a ejecutar.
         * 
         * 
         *******/

        //Inicialización del comando
        public ICommand EnviarCommand
        {
            get
            {
                return new Command(async () => { await Enviar(); });
            }
        }

        //Codigo que se ejecuta al tocar el botón
        private async Task Enviar()
        {
            try
            {
                // Stops before any service call when no email was typed; IsBusy is not touched on
                // this path.
                if (Email == "")
                {
                    await dialogService.ShowAlertAsync("Capture email", "Atención", "OK");
                    return;
                }

                // IsBusy brackets the service call so the view can show progress; the catch block
                // clears it again if the call throws.
                IsBusy = true;
                var remoteResponse = await orquestadorService.Recupera(Email);
                IsBusy = false;

                // A response counts as failed only when it carries an Error whose No differs from
                // NO_ERROR; a null Error falls through to the success branch.
                if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    // Prefers Descripcion and falls back to Description, then appends the error
                    // number, e.g. message "No encontrado" with No 12 is shown as "No
                    // encontrado(12)".
                    string message = String.IsNullOrEmpty(remoteResponse.Error.Descripcion) ? remoteResponse.Error.Description : remoteResponse.Error.Descripcion;

                    if (!String.IsNullOrEmpty(message))
                    {
                        await dialogService.ShowAlertAsync(
                                String.Format("{0}({1})", message, remoteResponse.Error.No), "Atención", "OK");
                    }
                    else
                    {
                        await dialogService.ShowAlertAsync(remoteResponse.Error.Description, "Atención", "OK");
                    }
                }
                else
                  if (remoteResponse.Datos != null)
                {
                    // Only a response with Datos moves the screen on; with no error and no Datos
                    // the screen stays on email capture.
                    Captura = true;

                    // Datos is cast to OrquestadorResponse, whose mensaje carries the recovery
                    // record as JSON.
                    OrquestadorResponse orq = (OrquestadorResponse)remoteResponse.Datos;

                    //datos del usuario
                    recupera = JsonConvert.DeserializeObject<Recupera>(orq.mensaje);
                    // The email shown comes from the service's record, not from the typed field.
                    TextoCaptura = "Hemos enviado un código de recuperación al correo " + recupera.Email;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception, clears the busy flag that is still set when the service call
                // throws, and shows a generic unavailability message.
                ac.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
            }
        }



        //Inicialización del comando
        public ICommand VerificarCommand
        {
            get
            {
                return new Command(async () => { await Verificar(); });
            }
        }

        //Codigo que se ejecuta al tocar el botón
        private async Task Verificar()
        {
                //Datos del usuario los compara con la respuesta del servicio
                if (String.IsNullOrEmpty(Codigo) || Codigo != recupera.Codigo)
                {
                    // Reached when Codigo is null, "" or differs from recupera.Codigo; the
                    // comparison is local and needs recupera from a successful Enviar.
                    await dialogService.ShowAlertAsync("Código incorrecto", "Atención", "OK");
                    return;
                }

                //Muestra la captura para poder cambiar la contraseña
                CapturaPin = true;
        }

        //Inicialización del comando
        public ICommand ActualizaCommand
        {
            get
            {
                return new Command(async () => { await Actualiza(); });
            }
        }


        private async Task Actualiza()
        {
            try
            {
                // Only "" is rejected here; a null Pin passes this check.
                if (Pin == "")
                {
                    await dialogService.ShowAlertAsync("Capture PIN", "Atención", "OK");
                    return;
                }

                // Both entries must match exactly; e.g. "1234" and "1243" stop here.
                if (Pin != Pin2)
                {
                    await dialogService.ShowAlertAsync("Los PIN ingresados no coinciden", "Atención", "OK");
                    return;
                }

                // A null Pin that got past the checks above, with Pin2 also null, skips the update
                // without any message.
                if (!String.IsNullOrEmpty(Pin))
                {
                    //Hash MD5 del pin
                    string PinMD5 = cryptoService.MD5(Pin);

                    IsBusy = true;
                    // Sends the membership id, email and current PinMem from recupera together
                    // with the new MD5 hash, passing "" for the other two arguments.
                    var remoteResponse = await orquestadorService.ActualizaMembresia(recupera.idMembresia, recupera.Email, "", recupera.PinMem, PinMD5, "");
                    IsBusy = false;

                    // Any error reported by the service gets one fixed message, unlike Enviar,
                    // which shows the service's own description.
                    if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                    {
                        await dialogService.ShowAlertAsync("Error actualizando PIN", "Atención", "OK");

                        return;
                    }

                    //Un mensaje para indicar que se ha realizado con éxito la actualización
                    await dialogService.ShowAlertAsync("Ahora usted puede iniciar sesión, procure recordar su PIN", "Listo", "OK");

                    // The screen moves to the login action only after a successful update and the
                    // confirmation alert.
                    await navigationService.ProcessAction("login");
                }
            }
            catch (Exception ex)
            {
                //Registro en App Center
                ac.RegistroAppCenter(ex);

                //Mensaje para el usuario
                await dialogService.ShowAlertAsync("Ocurrió un error al actualizar el PIN. Intenta de nuevo más tarde. (777002)", "Atención", "OK");
            }
        }


    }
}

/*
 * Drives the login screen. Form fields are bindable properties, and commands bound by the view run
 * the sign-in, automatic registration and navigation flows against the orquestador, crypto and
 * storage services resolved from the container. Entrar validates the email and PIN, sends the MD5
 * of the PIN, stores the returned membership and opens "main". RegistroAutomatico registers with
 * the MD5 of the fixed FBIN value and then continues into LoginAutomatico. While a request runs,
 * IsBusy is set and AccessLogin turns from the orange to the cream-gray resource colour, and each
 * flow restores both in its finally block. A stored membership, or a QuickAccessLogin message,
 * starts Entrar without user input.
 */
using System;
using System.Threading.Tasks;
using LorvoNo.ViewModels.Base;
using System.Windows.Input;
using Xamarin.Forms;
using LorvoNo.Services.Container;
using cylaza.Services.Storage;
using cylaza.Services.Orquestador;
using cylaza.Model;
using cylaza.Services.Crypto;
using cylaza.Helpers;
using Newtonsoft.Json;
using LorvoNo.Constants;
using cylaza.Services.AppCenter;

using Xamarin.Essentials;
using LorvoNo.Services.Remote;

namespace cylaza.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        private readonly RegistroError ac = new RegistroError();
        readonly IStorageService storageService;
        readonly IOrquestadorService orquestadorService;
        readonly ICryptoService cryptoService;
        Helpers.Validators validators;
        /// <summary>
        /// Fixed value used in place of a typed PIN by the automatic registration and login. Its
        /// MD5 is sent as the password, and the plain value is saved into the stored membership.
        /// </summary>
        string FBIN = "fbpin";
        String _email;
        String _pin;
        String _membresia;
        String _celular;
        bool _muestraRegistro;
        bool _acepta;
        string _accessLogin;
        bool _enableButton;
        /// <summary>
        /// Overwritten by every OpenPopUp call with the content the storage service builds, before
        /// it is ever navigated to.
        /// </summary>
        ContenidoPopUp popupInfo = new ContenidoPopUp();
        /// <summary>
        /// Opens the legal documents page through the navigation service's "web" action, with the
        /// URL as the action parameter.
        /// </summary>
        private async Task MuestraDocumentos()
        {
            var wvUrl = "https://www.portal-salud.example/legales/legales.html";
            await navigationService.ProcessAction("web", wvUrl);
        }


        /// <summary>
        /// RegistroAutomatico refuses to run while this is false.
        /// </summary>
        public bool Acepta
        {
            get { return _acepta; }


            set
            {
                _acepta = value;
                RaisePropertyChanged(() => Acepta);
            }
        }

        /// <summary>
        /// Cleared by RegistroAutomatico once its checks pass, and by Cancelar; nothing in this
        /// class sets it to true.
        /// </summary>
        public bool MuestraRegistro
        {
            get { return _muestraRegistro; }


            set
            {
                _muestraRegistro = value;
                RaisePropertyChanged(() => MuestraRegistro);
            }
        }
        public String Membresia
        {
            get { return _membresia; }


            set
            {
                _membresia = value;
                RaisePropertyChanged(() => Membresia);
            }
        }
        public String Celular
        {
            get { return _celular; }


            set
            {
                _celular = value;
                RaisePropertyChanged(() => Celular);
            }
        }
        public String Email
        {
            get { return _email; }


            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        public String Pin
        {
            get { return _pin; }


            set
            {
                _pin = value;
                RaisePropertyChanged(() => Pin);
            }
        }

        /// <summary>
        /// Hex colour string read from the application resources: AppOrangeColor when idle and
        /// AppCreamGrayColor while a request is in flight.
        /// </summary>
        public String AccessLogin
        {
            get { return _accessLogin; }


            set
            {
                _accessLogin = value;
                RaisePropertyChanged(() => AccessLogin);
            }
        }

        /// <summary>
        /// Only Entrar toggles this. It goes false at the start and true again in the finally
        /// block, so it stays false for the whole attempt, including while validation alerts are
        /// open.
        /// </summary>
        public bool EnableButton
        {
            get { return _enableButton; }

            set
            {
                _enableButton = value;
                RaisePropertyChanged(() => EnableButton);
            }
        }


        /// <summary>
        /// Each command getter returns a new Command on every read, wrapping an async lambda that
        /// awaits the matching private method.
        /// </summary>
        public ICommand MuestraDocumentosCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await MuestraDocumentos();
                });
            }
        }

        public ICommand EntrarCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Entrar();
                });
            }
        }

        public ICommand RegistroAutomaticoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await RegistroAutomatico();
                });
            }
        }

        public ICommand CancelarCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Cancelar();
                });
            }
        }

        public ICommand PendientesCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Pendientes();
                });
            }
        }

        public ICommand RegistroCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Registro();
                });
            }
        }

        public ICommand RecuperaCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Recupera();
                });
            }
        }

        /// <summary>
        /// Shows the invoicing question built in OpenPopUp.
        /// </summary>
        public ICommand PopUp
        {
            get
            {
                return new Command(async () =>
                {
                    await OpenPopUp();
                });
            }
        }

        /// <summary>
        /// Services come from ContainerService, so the container must be configured before this
        /// view model is constructed. The text fields are set to empty strings first, so Entrar's
        /// "" comparison on Pin and the registration checks see empty text rather than null.
        /// </summary>
        public LoginViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();
            validators = new Validators();
            Email = "";
            Pin = "";
            Membresia = "";
            Celular = "";
            EnableButton = true;
            // The login control starts in the idle colour.
            AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppOrangeColor"]).ToHex();

            // If storage holds a starting membership, its account and PIN prefill the form and a
            // login starts at once. The call is not awaited, so the constructor returns while the
            // login runs.
            Usuario usr = storageService.ObtenInicioMembresia();
            if (usr != null)
            {
                Email = usr.cuenta;
                Pin = usr.pin;
                Entrar();
            }
            // CompraViewModel can send a string array under "QuickAccessLogin": element 0 becomes
            // Email and element 1 becomes Pin, and a full Entrar runs with them, including
            // validation.
            MessagingCenter.Subscribe<CompraViewModel, string[]>(this, "QuickAccessLogin", async (sender, login) =>
            {
                Email = login[0];
                Pin = login[1];
                await Entrar();
                return;
            });

            // The string "Login" is the subscriber for the "TestDinamic" message. A true argument
            // navigates to "formulario_facturacion"; false does nothing.
            MessagingCenter.Subscribe<string, bool>("Login", "TestDinamic", async (sender, login) => {
                if (login)
                { 
                    await navigationService.ProcessAction("formulario_facturacion");
                   
                }
            });
        }

        /// <summary>
        /// Validates the form, hashes the PIN, calls the orquestador Login and, on success,
        /// navigates to "main". Every early return after an alert still passes through finally,
        /// which re-enables the button and resets the busy state and colour.
        /// </summary>
        async Task Entrar()
        {
            try
            {
                // Deshabilitar botón entrar
                EnableButton = false;

                IsBusy = true;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppCreamGrayColor"]).ToHex();

                LoginData login = new LoginData();

                if (String.IsNullOrEmpty(Email))
                {
                    await dialogService.ShowAlertAsync("Capture Email", "Atención", "OK");

                    return;
                }

                // The validator result carries HasError and a Message that is shown as is.
                var _valida = validators.EmailValidator(Email); 
                  
                if (_valida.HasError)
                {
                    await dialogService.ShowAlertAsync(_valida.Message, "Atención", "OK");

                    return;
                }

                // Only the empty string is rejected here; Pin starts as "" from the constructor.
                if (Pin == "")
                {
                    await dialogService.ShowAlertAsync("Capture PIN", "Atención", "OK");

                    return;
                }

                // The request carries the trimmed email, the application id, idSocio 0 and an
                // empty membership.
                login.Email = Email.Trim();
                login.idAplicacion = App.idAplicacion;
                login.idSocio = 0;

                login.Membresia = "";

                // Only the MD5 hash is sent. The plain Pin stays in the view model and is later
                // copied into the stored membership.
                login.Pin = cryptoService.MD5(Pin);




                RemoteResponseDTO dto = await orquestadorService.Login(login);
                
                // Busy state and the idle colour are restored as soon as the reply arrives, before
                // any alert is shown.
                IsBusy = false;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppOrangeColor"]).ToHex();

                  
                    // A reply counts as an error only when Error is present and its number differs
                    // from NO_ERROR. The description "Vigencia vencida" gets the
                    // expired-membership message. VERSION_ERROR shows the server's description
                    // with its code in parentheses, for example "text (code)". Anything else gets
                    // the generic invalid-data alert.
                    if (dto.Error != null && dto.Error.No != ErrorCode.NO_ERROR)
                    {
                        if (dto.Error.Descripcion == "Vigencia vencida")
                        {
                            await dialogService.ShowAlertAsync("La vigencia de tu membresía se encuentra vencida. Te sugerimos adquirir una nueva para seguir disfrutando de los beneficios de CYLAZA.", "Atención", "OK");
                        }
                        else if (dto.Error.No == ErrorCode.VERSION_ERROR)
                        {
                            await dialogService.ShowAlertAsync(string.Format("{0} ({1})", dto.Error.ErrorDescription, dto.Error.No), "Atención", "OK");
                        }
                        else
                        {
                            await dialogService.ShowAlertAsync("Datos inválidos. Valida tu correo electrónico y tu PIN.", "Atención", "OK");
                        }


                        return;
                    }

                    // Guarda Token en BD
                    if (!Boolean.Parse(await SecureStorage.GetAsync("FirebaseRegistered") ?? "false"))
                    {
                        // Runs only when the FirebaseRegistered secure-storage value is missing or
                        // "false"; the null fallback turns a missing key into "false". When that
                        // value is "true", this block is skipped entirely, including the
                        // membership saves. Exceptions here are caught locally, so navigation to
                        // "main" still happens.
                        try
                        {
                            // dto.Datos must be an OrquestadorResponse whose mensaje holds the
                            // membership as JSON. Any other type throws into the inner catch.
                            var orquestadorResponse = (OrquestadorResponse)dto.Datos;
                            var membresia = JsonConvert.DeserializeObject<Membresia>(orquestadorResponse.mensaje);
                            // The PIN the user typed is attached before the membership is saved as
                            // both current and principal.
                            membresia.pin = Pin;
                            await storageService.GuardaMembresiaActualAsync(membresia);
                            await storageService.GuardaMembresiaPrincipalAsync(membresia);

                            // Obtener último token
                            var tokenFB = await SecureStorage.GetAsync("tokenFB");
                            var isHuawei = await SecureStorage.GetAsync("DeviceHuawei");

                            // Written as "false" before the token call, and set to "true" only
                            // when the server accepts the token.
                            await SecureStorage.SetAsync("Firebaseregistered", "false");

                            // A token is sent only when one is stored and id_tiposocio is
                            // "TITULAR". The DeviceHuawei value is converted to a bool, and a
                            // missing value counts as false.
                            if (!String.IsNullOrEmpty(tokenFB) && membresia.id_tiposocio == "TITULAR")
                            {
                                RemoteResponseDTO dtoToken = await orquestadorService.AgregaTokenFBTitular(membresia.idSocio, tokenFB, Convert.ToBoolean(String.IsNullOrEmpty(isHuawei) ? "false" : isHuawei));
                                // Each outcome is reported as a TokenNotification analytics event.
                                // The non-titular description is matched exactly, including its
                                // trailing space.
                                if (dtoToken.Error != null && dtoToken.Error.No != ErrorCode.NO_ERROR)
                                {
                                    if (dtoToken.Error.Description.ToString() == "El idSocio no es de un titular ")
                                    {
                                        AnalyticsEvents("login", "TokenNotification", "Usuario no titular sin registro de token");
                                    }
                                    else
                                    {
                                        AnalyticsEvents("login", "TokenNotification", "Error registro del token");
                                    }
                                }
                                else
                                {
                                    AnalyticsEvents("login", "TokenNotification", "Registro token exitoso en BD");
                                    await SecureStorage.SetAsync("Firebaseregistered", "true");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            ac.RegistroAppCenter(e);
                        }
                    }
                    // Reached on every success path, whether the token block was skipped,
                    // succeeded or threw.
                    await navigationService.ProcessAction("main");
            
                
            }
            catch (Exception ex)
            {
                // Any exception outside the inner try, such as a failed Login call or a bad cast,
                // is passed to ac, recorded as a LoginError event and shown as a generic retry
                // alert.
                ac.RegistroAppCenter(ex);
                AnalyticsEvents("login", "LoginError", "try catch error, error de sesion");
                await dialogService.ShowAlertAsync("Ocurrió un error al iniciar sesión, por favor intente más tarde", "Atención", "OK");
            }
            finally
            {
                EnableButton = true;
                IsBusy = false;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppOrangeColor"]).ToHex();
            }
        }


        /// <summary>
        /// Logs in by membership number alone, with the MD5 of FBIN as the PIN and no email. It
        /// then stores the returned membership as current and principal and opens "main".
        /// Exceptions are passed to ac without any alert, and finally resets the busy state and
        /// colour.
        /// </summary>
        async Task LoginAutomatico()
        {
            try
            {
                IsBusy = true;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppCreamGrayColor"]).ToHex();

                LoginData login = new LoginData();
                login.Pin = cryptoService.MD5(FBIN);
                login.Membresia = Membresia;

                RemoteResponseDTO dto = await orquestadorService.Login(login);
                IsBusy = false;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppOrangeColor"]).ToHex();

                // Uses the same error test as Entrar but has no version branch: the expiry text
                // gets its own message, and every other error gets the invalid-data alert.
                if (dto.Error != null && dto.Error.No != ErrorCode.NO_ERROR)
                {
                    if (dto.Error.Description == "Vigencia vencida")
                    {
                        await dialogService.ShowAlertAsync("La vigencia de tu membresía se encuentra vencida. Te sugerimos adquirir una nueva para seguir disfrutando de los beneficios de CYLAZA.", "Atención", "OK");
                    }
                    else
                    {
                        await dialogService.ShowAlertAsync("Datos inválidos. Valida tu correo electrónico y tu PIN.", "Atención", "OK");
                    }

                    return;
                }

                var orquestadorResponse = (OrquestadorResponse)dto.Datos;

                var membresia = JsonConvert.DeserializeObject<Membresia>(orquestadorResponse.mensaje);
                // The stored PIN is FBIN itself, because no PIN was typed on this path.
                membresia.pin = FBIN;
                await storageService.GuardaMembresiaActualAsync(membresia);
                await storageService.GuardaMembresiaPrincipalAsync(membresia);
                await navigationService.ProcessAction("main");
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
            finally
            {
                IsBusy = false;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppOrangeColor"]).ToHex();
            }
        }

        /// <summary>
        /// Checks acceptance, membership and phone in that order; each failed check alerts and
        /// returns. It then clears MuestraRegistro and registers with the MD5 of FBIN as password.
        /// A clean success and the two recognised errors both continue into LoginAutomatico.
        /// </summary>
        async Task RegistroAutomatico()
        {
            try
            {
                if (!Acepta)
                {
                    await dialogService.ShowAlertAsync("Acepte términos, condiciones y privacidad", "Atención", "OK");
                    return;
                }

                // Only the empty string is rejected; a value of spaces passes.
                if (Membresia == "")
                {
                    await dialogService.ShowAlertAsync("Capture membresía", "Atención", "OK");
                    return;
                }

                if (Celular == "")
                {
                    await dialogService.ShowAlertAsync("Capture celular", "Atención", "OK");
                    return;
                }

                MuestraRegistro = false;

                string newpassword = cryptoService.MD5(FBIN);
                IsBusy = true;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppCreamGrayColor"]).ToHex();

                RemoteResponseDTO dto = await orquestadorService.Registro(Membresia, Email, newpassword, Celular);
                IsBusy = false;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppOrangeColor"]).ToHex();

                // An error whose description equals the entered email, or says the account is
                // already linked, means the account exists, so the flow falls through to
                // LoginAutomatico instead of stopping. Any other error shows its description after
                // a fixed prefix.
                if (dto.Error != null && dto.Error.No != ErrorCode.NO_ERROR)
                {
                    // Validación sin descripción fija
                    if (dto.Error.Description == Email || dto.Error.Description.Equals("Esta cuenta ya está vinculada con Facebook"))

                    {
                        // Si el registro automático falla login automático
                        await LoginAutomatico();
                    }
                    else
                    {
                        await dialogService.ShowAlertAsync("No se puede agregar la membresía:" + dto.Error.Description, "Atención", "OK");
                    }

                    return;
                }

                await LoginAutomatico();
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
            finally
            {
                IsBusy = false;
                AccessLogin = ((Xamarin.Forms.Color)App.Current.Resources["AppOrangeColor"]).ToHex();
            }
        }

        /// <summary>
        /// Only clears MuestraRegistro; no request is stopped.
        /// </summary>
        async Task Cancelar()
        {
            MuestraRegistro = false;
        }

        /// <summary>
        /// Opens a tel: URI for a fixed number through the platform's URI handler.
        /// </summary>
        async Task Pendientes()
        {
            Device.OpenUri(new Uri("tel:5550100100"));
        }

        /// <summary>
        /// Registro and Recupera only navigate, to "menu_registro" and "recupera" respectively.
        /// </summary>
        async Task Registro()
        {
            await navigationService.ProcessAction("menu_registro");
        }
        async Task Recupera()
        {
            await navigationService.ProcessAction("recupera");
        }

        /// <summary>
        /// Builds an error-icon pop-up through the storage service, with "Si" and "Despues" as
        /// button texts and "formulario_facturacion" as its action argument, and shows it with
        /// "popUp_generico". It then subscribes to "TestDinamics", a different message from the
        /// constructor's "TestDinamic", on every call. That handler only writes to the console.
        /// </summary>
        async Task OpenPopUp()
        {
            popupInfo = await storageService.CrearPopUp(ContenidoPopUp.IconType.ERROR, "Atención", "", "¿Desea facturar?", true, "Si", "Despues", "formulario_facturacion", null);
            await navigationService.ProcessAction("popUp_generico", popupInfo);
            MessagingCenter.Subscribe<string, bool>("Login", "TestDinamics", (sender, opc) =>
            {
                Console.WriteLine(".........ok..........");
            });
        }
    }
}

/*
 * Builds the membership card screen. The constructor resolves its services, starts a clock timer
 * and sizes the card from the screen width. It then starts the version, image, push-token and
 * membership checks, and fills CardImages with a front and back face from cached or downloaded
 * image bytes. The field membresia is read from storage before those checks start, and they read
 * it. Carousel commands set MuestraDatosTarjeta so the holder's data shows only on the front face;
 * other commands open the search screen, the edit screen or the store.
 */
using System;
using Plugin.DeviceInfo;
using LorvoNo.ViewModels.Base;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Essentials;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Dialog;
using LorvoNo.Services.Remote;
using cylaza.Helpers;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Crypto;
using cylaza.Services.Storage;
using cylaza.Services.Orquestador;
using System.IO;
using System.Net;

namespace cylaza.ViewModels
{
    public class MembresiaViewModel : ViewModelBase
    {
        /*** Services ***/
        IStorageService storageService;
        IOrquestadorService orquestadorService;
        protected readonly IDialogService dialogService;
        /*** Variables ***/
        bool _descuentos;
        /// <summary>
        /// Default card height; the constructor replaces it with a value scaled from the screen
        /// width.
        /// </summary>
        int _height = 230;
        ICryptoService cryptoService;
        string _fecha;
        private RegistroError ac = new RegistroError();
        public Validators validator = new Validators();
        bool _muestraDatosTarjeta;
        /// <summary>
        /// Set by CarouselCommand; CambioPosicion reads it and treats null as not being on the
        /// front face.
        /// </summary>
        CarouselViewControl carouselViewControl;
        Thickness _marginDisp;
        public static bool UpdateApp;
        /// <summary>
        /// Store address obtained in ValidateVersion and opened when the user accepts an update or
        /// is forced to update.
        /// </summary>
        string urlDownloadApp;
        /// <summary>
        /// Membership loaded from storage in the constructor; CargarMembresiasRelacionadas,
        /// RegisterTokenFireBase and the card faces all read it.
        /// </summary>
        public Membresia membresia;
        private bool Firebaseregistered;
        int permisoLocalizacion;
        public MembresiaViewModel()
        {
            try
            {
                cryptoService = ContainerService.Resolve<ICryptoService>();
                dialogService = ContainerService.Resolve<IDialogService>();
                storageService = ContainerService.Resolve<IStorageService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();
                // Ticks about 60 times a second; OnTimerTick returns true, so the timer keeps
                // repeating.
                Device.StartTimer(TimeSpan.FromSeconds(1.0 / 60), OnTimerTick);

                // Scales a 230 design height against a 1440 design width with integer division: a
                // 1080-wide screen gives 1080 * 230 / 1440 = 172, and a 1440-wide screen gives
                // 230.
                Height = (App.ScreenWidth * 230) / 1440;

                // Picks the margin by width band. A width of exactly 600 lands in the 600 to 1000
                // band because that test runs first. Widths of 400 or less take the last branch,
                // which uses a left margin and a larger bottom one instead.
                if (App.ScreenWidth>1201)
                {
                    MarginDisp = new Thickness(0, 0, 90, 38);
                }
                else if (App.ScreenWidth <= 1200 && App.ScreenWidth>=1001)
                {
                    MarginDisp = new Thickness(0, 0, 0, 38);
                }
                else if (App.ScreenWidth <= 1000 && App.ScreenWidth >= 600)
                {
                    MarginDisp = new Thickness(0, 0, 20, 38);
                }
                else if (App.ScreenWidth <= 600 && App.ScreenWidth > 400)
                {
                    MarginDisp = new Thickness(0, 0, 10, 38);
                }
                else
                {
                    MarginDisp = new Thickness(35, 0, 0, 68);
                }
                // None of these four calls is awaited. Each runs until its first pending await and
                // then the constructor moves on, so exceptions raised inside them end up in their
                // tasks rather than in this catch block.
                ValidateVersion();
                membresia = storageService.MembresiaActual();
                CargarMembresiasRelacionadas();
                RegisterTokenFireBase();
                ValidacionMembresia(membresia);
                #pragma warning disable CA1416 // Validate platform compatibility
                WebClient webClient = new WebClient();
                // Images are cached per product under ImagenMembresia plus Producto, the same key
                // CargarMembresiasRelacionadas saves under. When nothing is cached, both faces are
                // downloaded synchronously from IMG and IMG2.
                ImagenMembresia imagenGuardada = storageService.ImagenMembresia(string.Format("ImagenMembresia{0}", membresia.Producto));
                byte[] ImagenFrente;
                byte[] ImagenReverso;
                if (imagenGuardada != null)
                {
                    ImagenFrente = imagenGuardada.MembresiaFrente;
                    ImagenReverso = imagenGuardada.MembresiaReverso;
                }
                else
                {
                    ImagenFrente = webClient.DownloadData(membresia.IMG);
                    ImagenReverso = webClient.DownloadData(membresia.IMG2);
                }
                #pragma warning restore CA1416 // Validate platform compatibility
            // The front face carries the number, the expiry prefixed with " VENCE " and the holder
            // name; the back face carries only its image, so its text fields stay null.
            CardImages = new ObservableCollection<CardItem>
                {
                    new CardItem
                    {
                        // The factory opens a fresh MemoryStream over the same bytes each time the
                        // image is loaded, so the image can be read more than once.
                        CardURL =  ImageSource.FromStream(() => new MemoryStream(ImagenFrente)),
                        NumeroMembresia = membresia.NUMERO,
                        Vigencia = " VENCE "+membresia.FECHA_VIGENCIA,
                        Titular = membresia.NOMBRE_TARJETA
                    },
                    new CardItem
                    {
                        CardURL = ImageSource.FromStream(() => new MemoryStream(ImagenReverso))
                    }
                };
                RaisePropertyChanged(() => CardImages);
            }
            catch (Exception e)
            {
                // Any failure in the constructor body is passed to ac.RegistroAppCenter and not
                // rethrown, which can leave CardImages unset.
                ac.RegistroAppCenter(e);
            }
        }

        /// <summary>
        /// Re-checks the given membership by logging in with its trimmed card number and an empty
        /// email and pin. A "Vigencia vencida" error shows an alert and sends the user to login;
        /// other errors are ignored. On success, the JSON in mensaje is stored as the current
        /// membership. The local variable shadows the field, so membresia itself keeps its earlier
        /// value.
        /// </summary>
        private async Task ValidacionMembresia(Membresia membresiaActual)
        {
            try
                {
                var mb = storageService.MembresiaPrincipal();
                LoginData _loginData = new LoginData
                {
                    Email = "",
                    Pin = "",
                    Membresia = membresiaActual.NO_TARJETA.Trim(),
                    idAplicacion = App.idAplicacion
                };
                var response = await orquestadorService.Login(_loginData);
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    if (response.Error.Descripcion == "Vigencia vencida")
                    {
                        await dialogService.ShowAlertAsync("La vigencia de tu membresía se encuentra vencida. Te sugerimos adquirir una nueva para seguir disfrutando de los beneficios de CYLAZA.", "Atención", "OK");
                        await navigationService.ProcessAction("login", "Membresia");
                        return;
                    }
                }
                else
                {
                    Membresia membresia = JsonConvert.DeserializeObject<Membresia>(((OrquestadorResponse)response.Datos).mensaje);
                    await storageService.GuardaMembresiaActualAsync(membresia);
                }

            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
        }

        public int Height
        {
            get => _height;
            set
            {
                _height = value;
                RaisePropertyChanged(() => Height);

            }
        }
        public string Fecha
        {
            get => _fecha;
            set
            {
                _fecha = value;
                RaisePropertyChanged(() => Fecha);
            }
        }
        public Thickness MarginDisp
        {
            get => _marginDisp;
            set
            {
                _marginDisp = value;
                RaisePropertyChanged(() => MarginDisp);
            }
        }
        /// <summary>
        /// Refreshes Fecha as a 24-hour clock, for example 14:05:09; returning true keeps the timer
        /// running.
        /// </summary>
        bool OnTimerTick()
        {
            Fecha = DateTime.Now.ToString("HH:mm:ss");
            return true;
        }
        ObservableCollection<CardItem> _cardImages;

        /// <summary>
        /// Reads storage on every get rather than using the membresia field, so raising this
        /// property picks up what ValidacionMembresia saved. It returns null only when
        /// storageService was not resolved.
        /// </summary>
        public Membresia Membresia
        {
            get { if (storageService != null)
                    return storageService.MembresiaActual();
                else
                    return null;
            }
        }

       
        public bool Descuentos
        {
            get => _descuentos;
            set
            {
                _descuentos = value;
                RaisePropertyChanged(() => Descuentos);
            }
        }
        public bool MuestraDatosTarjeta
        {
            get => _muestraDatosTarjeta;
            set
            {
                _muestraDatosTarjeta = value;
                RaisePropertyChanged(() => MuestraDatosTarjeta);
            }

        }
        public ObservableCollection<CardItem> CardImages
        {
            get => _cardImages;
            set
            {
                _cardImages = value;
                RaisePropertyChanged(() => CardImages);
            }
        }



        public ICommand DescuentosCommand { get { return new Command(async () => await MuestraDescuentos()); } }

        /// <summary>
        /// Closes the discounts popup before navigating to the search screen.
        /// </summary>
        async Task MuestraDescuentos()
        {
            Descuentos = false;

            await navigationService.ProcessAction("buscador");
        }

        /// <summary>
        /// Downloads the principal membership's two faces and saves them under its product key.
        /// Then, only when the current membership is the principal, it does the same for each
        /// related membership. Every download is synchronous, and because there is no try block,
        /// any failure stays in the returned task.
        /// </summary>
        private async Task CargarMembresiasRelacionadas()
        {
            WebClient client = new WebClient();

            Membresia membresiaPrincipal = storageService.MembresiaPrincipal();
            ImagenMembresia imagenMembresiaPrincipal = new ImagenMembresia
            {
                MembresiaFrente = client.DownloadData(membresiaPrincipal.IMG),
                MembresiaReverso = client.DownloadData(membresiaPrincipal.IMG2),
                Nombre = string.Format("ImagenMembresia{0}", membresiaPrincipal.Producto)
            };
            await storageService.GuardarImagenMembresia(imagenMembresiaPrincipal);
            {

                if (membresia.idMembresia == membresiaPrincipal.idMembresia)
                {
                    ImagenMembresia imagen = new ImagenMembresia();
                    foreach (MembresiaRelacion membresiaRelacion in membresia.MembresiasRelacion)
                    {
                        imagen.MembresiaFrente = client.DownloadData(membresiaRelacion.IMG);
                        imagen.MembresiaReverso = client.DownloadData(membresiaRelacion.IMG2);
                        imagen.Nombre = string.Format("ImagenMembresia{0}", membresiaRelacion.Producto);
                        await storageService.GuardarImagenMembresia(imagen);
                    }
                }
            }

        }

        public ICommand PopupDescuentosCommand { get { return new Command<string>(async (string opt) => await PopupDescuentos(opt)); } }
        /// <summary>
        /// Boolean.Parse accepts "true" or "false" in any letter case; other text throws, the
        /// exception goes to ac.RegistroAppCenter and Descuentos stays unchanged. Raising Membresia
        /// makes bindings reread it from storage.
        /// </summary>
        async Task PopupDescuentos(string opt)
        {
            try
            {
                Descuentos = Boolean.Parse(opt);
                RaisePropertyChanged(() => Membresia);
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
        }

        public ICommand EditaMembresiaCommand { get { return new Command(async () => await EditaMembresia()); } }
        async Task EditaMembresia()
        {
            await navigationService.ProcessAction("edita_membresia");
        }
        public ICommand CarouselCommand { get { return new Command<CarouselViewControl>(async (CarouselViewControl carousel) => await Carousel(carousel)); } }
        /// <summary>
        /// Keeps the carousel for CambioPosicion and shows the card data only at position 0, the
        /// front face that carries the number, expiry and holder.
        /// </summary>
        async Task Carousel(CarouselViewControl carousel)
        {
            carouselViewControl = carousel;
            if (carouselViewControl.Position == 0)
            {
                MuestraDatosTarjeta = true;

            }
            else
            {
                MuestraDatosTarjeta = false;
            }
        }
        public ICommand CambioPosicionCommand { get { return new Command<EventArgs>(async (EventArgs e) => await CambioPosicion(e)); } }
        /// <summary>
        /// Until CarouselCommand has supplied the control, this always hides the card data.
        /// </summary>
        async Task CambioPosicion(EventArgs e)
        {
            if ((carouselViewControl != null) && (carouselViewControl.Position == 0))
            {
                MuestraDatosTarjeta = true;

            }
            else
                MuestraDatosTarjeta = false;
        }
        /// <summary>
        /// Runs only when CheckAppVersion reports no error. It reads the CdnConfig JSON from secure
        /// storage and the platform store URL. A forced update shows a one-button alert, opens the
        /// store, then clears the current membership and returns to login. Otherwise a confirm
        /// dialog opens the store only when the user picks Actualizar.
        /// </summary>
        public async Task ValidateVersion()
        {
            Validator valid = await validator.CheckAppVersion();
            if (!valid.HasError)
            {
                //Descarga archivo para validar si la app debe forzar la actualización
                var cdnConfig = JsonConvert.DeserializeObject<CDNConfig>(await SecureStorage.GetAsync("CdnConfig"));
                var store = DependencyService.Get<cylaza.Services.Store.IStoreService>();
                urlDownloadApp = store.GetStoreURL();
                if (cdnConfig.App.ForcedUpdate)
                {
                    await dialogService.ShowAlertAsync(Constants.Strings.UPDATE_VERSION_POP + valid.Message, Constants.Strings.TITLE_ATENCION_POP, "Actualizar");
                    await Launcher.OpenAsync(new System.Uri(urlDownloadApp));
                    if (cdnConfig.App.ForcedUpdate)
                    {
                        await storageService.GuardaMembresiaActualAsync(null);
                        await navigationService.ProcessAction("login", "Membresia");
                    }
                }
                else
                {
                    var result = await dialogService.ShowConfirmAsync(Constants.Strings.UPDATE_VERSION_POP + valid.Message, Constants.Strings.TITLE_ATENCION_POP, "Actualizar", "Más tarde");
                    if (result)
                    {
                        await Xamarin.Essentials.Launcher.OpenAsync(new System.Uri(urlDownloadApp));
                    }
                }

            }

        }

        /// <summary>
        /// Registers the push token, only for a TITULAR membership with a stored token.
        /// Convert.ToBoolean turns a missing Firebaseregistered value (null) into false, so
        /// registration is then attempted. An empty DeviceHuawei value is sent as false.
        /// </summary>
        public async Task RegisterTokenFireBase()
        {
            try
            {
                Firebaseregistered = Convert.ToBoolean(await SecureStorage.GetAsync("Firebaseregistered"));
                if (Firebaseregistered ==false)
                {
                    var tokenFB = await SecureStorage.GetAsync("tokenFB");
                    var deviceHuawei = await SecureStorage.GetAsync("DeviceHuawei");

                    var esHuawei = string.IsNullOrEmpty(deviceHuawei)?"false":deviceHuawei;

                    if (!string.IsNullOrEmpty(tokenFB) && membresia.id_tiposocio == "TITULAR")
                    {
                        var tokenResponse = await orquestadorService.AgregaTokenFBTitular(membresia.idSocio, tokenFB, Convert.ToBoolean(esHuawei));
                        // The specific "not a holder" description records its own analytics event
                        // and returns; any other error records a generic event and the method runs
                        // to its end.
                        if (tokenResponse.Error != null && tokenResponse.Error.No != ErrorCode.NO_ERROR)
                        {
                            if (tokenResponse.Error.Description.ToString() == "El idSocio no es de un titular ")
                            {
                                AnalyticsEvents("membresia", "TokenNotification", "Usuario no titular sin registro de token");
                                return;
                            }
                            else
                            {
                                AnalyticsEvents("membresia", "TokenNotification", "Error registro del token");
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Failures, including stored flags that are not valid booleans, are sent as an
                // analytics event carrying the exception text rather than rethrown.
                AnalyticsEvents("membresia", "TokenNotification", "error trycatch "+ e.ToString());
            }

        }

    }


    /// <summary>
    /// One carousel face bound by the card view; only the front face fills the text fields.
    /// </summary>
    public class CardItem
    {
        public ImageSource CardURL { get; set; }
        public string NumeroMembresia { get; set; }
        public string Vigencia { get; set; }
        public string Titular { get; set; }
    }
}

/*
 * Runs a membership renewal flow over an array of purchase details passed in at navigation,
 * showing one detail at a time across three mutually exclusive steps. InitializeAsync stores the
 * array and selects index 0. ComprarCommand then takes one of three paths: it records a
 * zero-balance renewal directly, opens the card step, or starts a store payment. A card payment is
 * tokenized with Openpay and charged through the orchestrator service; a "completed" charge fills
 * RenuevaMembresia.RECIBO and calls enviaPago. A store payment goes through CobraTienda; an
 * "in_progress" result fills RECIBO_TIENDA and calls enviaPagoTienda. ContinuarCommand moves to
 * the next detail, or to login after the last one.
 */
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using Newtonsoft.Json;
using Openpay.Xamarin;
using Openpay.Xamarin.Abstractions;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Input;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Crypto;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Bound view model for the renewal screens, with services resolved from the container in the
    /// constructor and the dialog and navigation services taken from the base class.
    /// </summary>
    public class RenovacionViewModel : LorvoNo.ViewModels.Base.ViewModelBase
    {
        /// <summary>
        /// Used by the catch blocks to send exceptions to App Center.
        /// </summary>
        private RegistroError registroError = new RegistroError();
        readonly IStorageService storageService;
        IOrquestadorService orquestadorService;
        ICryptoService cryptoService;
        /// <summary>
        /// Details received in InitializeAsync; indiceActual indexes into this array.
        /// </summary>
        DetalleCompra[] _detalles;
        DetalleCompra _detalle;
        bool _pagoTarjeta;
        bool _pagoEfectivo;
        /// <summary>
        /// Position of the detail currently shown. It is set only by seleccionaDetalle and read by
        /// Continuar and UltimoDetalle.
        /// </summary>
        int indiceActual;
        /// <summary>
        /// Step flags. Each setter clears the other two only when set to true, so at most one is
        /// true after any true assignment, while all three may be false.
        /// </summary>
        bool _paso1, _paso2, _paso3;
        string _correo;
        CompraResponse _compraResponse;
        bool _pagoUnico;
        bool _pagoMeses;
        bool _listaMem,_acepta;
        string _holderName;
        string _number;
        string _expirationMonth;
        string _expirationYear;
        string _cvv2;
        /// <summary>
        /// Renewal request built up by Comprar, Pagar and PagoTienda, then sent by enviaPago or
        /// enviaPagoTienda.
        /// </summary>
        RenuevaMembresia _renuevaMembresia;
        /// <summary>
        /// Detalle is set first to a placeholder with an empty CompraMembresia, so bindings and
        /// TieneSaldo have an object before InitializeAsync runs. The card fields start as empty
        /// strings because Pagar tests each one for equality with "".
        /// </summary>
        public RenovacionViewModel()
        {
            
            Detalle = new DetalleCompra()
            {
                Datos = new CompraMembresia(),
            };
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();

            _renuevaMembresia = new RenuevaMembresia();
            Acepta = false;

            Cvv2 = "";
            HolderName = "";
            Number = "";
            ExpirationMonth = "";
            ExpirationYear = "";
        }

        /// <summary>
        /// Card input fields bound to the form. Pagar copies them into the Openpay Card that it
        /// tokenizes.
        /// </summary>
        public string Cvv2
        {
            get { return _cvv2; }
            set
            {
                _cvv2 = value;
                RaisePropertyChanged(() => Cvv2);
            }
        }

        public string ExpirationYear
        {
            get { return _expirationYear; }
            set
            {
                _expirationYear = value;
                RaisePropertyChanged(() => ExpirationYear);
            }
        }

        public string ExpirationMonth
        {
            get { return _expirationMonth; }
            set
            {
                _expirationMonth = value;
                RaisePropertyChanged(() => ExpirationMonth);
            }
        }

        public string HolderName
        {
            get { return _holderName; }
            set
            {
                _holderName = value;
                RaisePropertyChanged(() => HolderName);
            }
        }

        public string Number
        {
            get { return _number; }
            set
            {
                _number = value;
                RaisePropertyChanged(() => Number);
            }
        }
        public CompraResponse CompraResponse
        {
            get { return _compraResponse; }
            set
            {
                _compraResponse = value;
                RaisePropertyChanged(() => CompraResponse);
            }
        }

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
        /// Setting this stores the opposite value in PagoMeses and raises both, so the two options
        /// always hold opposite values. Pagar reads it to choose msi 0 (single payment) or 3.
        /// </summary>
        public bool PagoUnico
        {
            get { return _pagoUnico; }
            set
            {
                _pagoUnico = value;
                _pagoMeses = !_pagoUnico;
                RaisePropertyChanged(() => PagoUnico);
                RaisePropertyChanged(() => PagoMeses);
            }
        }

        /// <summary>
        /// Mirror of PagoUnico: it writes the complement into _pagoUnico and notifies both
        /// properties.
        /// </summary>
        public bool PagoMeses
        {
            get { return _pagoMeses; }
            set
            {
                _pagoMeses = value;
                _pagoUnico = !_pagoMeses;
                RaisePropertyChanged(() => PagoUnico);
                RaisePropertyChanged(() => PagoMeses);
            }
        }

        /// <summary>
        /// Setting true clears Paso2 and Paso3 and notifies them. Setting false changes only this
        /// flag.
        /// </summary>
        public bool Paso1
        {
            get { return _paso1; }
            set
            {
                _paso1 = value;
                RaisePropertyChanged(() => Paso1);
                if (_paso1)
                {
                    _paso2 = false;
                    _paso3 = false;
                    RaisePropertyChanged(() => Paso2);
                    RaisePropertyChanged(() => Paso3);
                }
            }
        }

        public bool Paso2
        {
            get { return _paso2; }
            set
            {
                _paso2 = value;
                RaisePropertyChanged(() => Paso2);
                if (_paso2)
                {
                    _paso1 = false;
                    _paso3 = false;
                    RaisePropertyChanged(() => Paso1);
                    RaisePropertyChanged(() => Paso3);
                }
            }
        }

        public bool Paso3
        {
            get { return _paso3; }
            set
            {
                _paso3 = value;
                RaisePropertyChanged(() => Paso3);
                if (_paso3)
                {
                    _paso1 = false;
                    _paso2 = false;
                    RaisePropertyChanged(() => Paso1);
                    RaisePropertyChanged(() => Paso2);
                }
            }
        }

        public string CORREO
        {
            get { return _correo; }
            set
            {
                _correo = value;
                RaisePropertyChanged(() => CORREO);
            }
        }

        /// <summary>
        /// Turning card payment on clears PagoEfectivo. Turning it off leaves PagoEfectivo as it
        /// was, so both can be false, which seleccionaDetalle relies on for small balances.
        /// </summary>
        public bool PagoTarjeta
        {
            get { return _pagoTarjeta; }
            set
            {
                _pagoTarjeta = value;
                RaisePropertyChanged(() => PagoTarjeta);
                if (_pagoTarjeta)
                {
                    _pagoEfectivo = false;
                    RaisePropertyChanged(() => PagoEfectivo);
                }
            }
        }

        /// <summary>
        /// Mirror of PagoTarjeta: turning it on clears card payment, and turning it off leaves card
        /// payment unchanged.
        /// </summary>
        public bool PagoEfectivo
        {
            get { return _pagoEfectivo; }
            set
            {
                _pagoEfectivo = value;
                RaisePropertyChanged(() => PagoEfectivo);
                if (_pagoEfectivo)
                {
                    _pagoTarjeta = false;
                    RaisePropertyChanged(() => PagoTarjeta);
                }
            }
        }

        /// <summary>
        /// Computed from the current detail's Saldo. It has no setter, so the Detalle setter raises
        /// its change notification.
        /// </summary>
        public bool TieneSaldo
        {
            get { return _detalle.Saldo > 0; }
        }

        /// <summary>
        /// True only when details exist and the current index is the last one. For example, with 3
        /// details it is true at index 2. Because indiceActual has no notifying setter,
        /// seleccionaDetalle raises this property itself.
        /// </summary>
        public bool UltimoDetalle
        {
            get
            {
                return ((_detalles != null) && (indiceActual + 1 == _detalles.Length));
            }
        }

        /// <summary>
        /// Replacing the detail also notifies TieneSaldo, since that value depends on Saldo.
        /// </summary>
        public DetalleCompra Detalle
        {
            get { return _detalle; }
            set
            {
                _detalle = value;
                RaisePropertyChanged(() => Detalle);
                RaisePropertyChanged(() => TieneSaldo);
            }
        }

        public RenuevaMembresia RenuevaMembresia
        {
            get { return _renuevaMembresia; }
            set
            {
                _renuevaMembresia = value;
                RaisePropertyChanged(() => RenuevaMembresia);
            }
        }

       

        /// <summary>
        /// navigationData must be a non-empty DetalleCompra[]: the `as` cast yields null for other
        /// types, and seleccionaDetalle(0) indexes the result directly.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            _detalles = navigationData as DetalleCompra[];
            seleccionaDetalle(0);
        }

        /// <summary>
        /// Shows the detail at the given index and resets the flow to step 1. A Saldo below 1.0
        /// clears both payment options; otherwise card payment is selected, which also clears cash.
        /// For example, Saldo 0.5 leaves both options false, and Saldo 250 selects card.
        /// UltimoDetalle is raised last because it is computed from the updated indiceActual.
        /// </summary>
        public void seleccionaDetalle(int indice)
        {
            Detalle = _detalles[indice];
            if (Detalle.Saldo < 1.0)
            {
                PagoEfectivo = false;
                PagoTarjeta = false;
            }
            else
            {
                PagoTarjeta = true;
            }
            indiceActual = indice;
            Paso1 = true;
            RaisePropertyChanged(() => UltimoDetalle);
        }

        /// <summary>
        /// A new Command is built on every get; its async lambda awaits Comprar.
        /// </summary>
        public ICommand ComprarCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Comprar();
                });
            }
        }

        /// <summary>
        /// Requires Acepta to be true before anything else. It copies the detail ID, the membership
        /// id (as a string) and the price into RenuevaMembresia, then branches on the balance and
        /// the chosen payment option.
        /// </summary>
        private async Task Comprar()
        {
            try
            {
                if (!Acepta)
                {
                    await dialogService.ShowAlertAsync("Acepte términos, condiciones y privacidad", "Atención", "OK");
                    return;
                }
                this.RenuevaMembresia.IdProgramaVenta = this.Detalle.ID;
                this.RenuevaMembresia.ID_MEMBRESIA = this.Detalle.MEMBRESIA.idMembresia.ToString();
                this.RenuevaMembresia.PRECIO = this.Detalle.PRECIO;
                // A balance under 0.1 is sent without any charge, using a receipt with fixed
                // values. Trace for Saldo 0.5: seleccionaDetalle cleared both options, and 0.5 is
                // not under 0.1, so Comprar reaches the else branch and, with PagoTarjeta false,
                // calls PagoTienda.
                if (Detalle.Saldo < 0.1)
                {
                    this.RenuevaMembresia.RECIBO = new Recibo();
                    this.RenuevaMembresia.RECIBO.Status = "completed";
                    this.RenuevaMembresia.RECIBO.CardId = "0";
                    this.RenuevaMembresia.RECIBO.Authorization = "000000";
                    this.RenuevaMembresia.RECIBO.IdTrans = "Gratis";
                    await enviaPago();
                }
                else { 
                    // The card branch only opens the card form in step 2, defaulting to a single
                    // payment; the charge itself happens later in Pagar through PagarCommand. The
                    // store branch charges immediately.
                    if (PagoTarjeta)
                    {
                        PagoUnico = true;
                        Paso2 = true;
                    }
                    else
                    {
                        await PagoTienda();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are logged only; no dialog is shown.
                registroError.RegistroAppCenter(ex);
            }
        }
        /// <summary>
        /// Sends RenuevaMembresia to the renewal service. The call succeeds when Error is null or
        /// its No equals NO_ERROR; otherwise the server description is shown and nothing changes.
        /// Datos is cast to OrquestadorResponse, and its mensaje JSON is deserialized into
        /// CompraResponse. Only the exact text "Membresia Renovada." advances to step 3.
        /// </summary>
        public async Task enviaPago()
        {
            try
            {
                
                IsBusy = true;
                RemoteResponseDTO remoteResponse = 
                await orquestadorService.RenuevaMembresia(RenuevaMembresia);
                // IsBusy is cleared right after the await, and again in the catch, so the busy
                // state ends on both the success path and the exception path.
                IsBusy = false;
                if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    
                    await dialogService.ShowAlertAsync(remoteResponse.Error.Description, "Atención", "OK");
                    return;
                }
                // If Datos is not an OrquestadorResponse, the cast gives null, the dereference
                // that follows throws, and the catch shows the generic error dialog.
                OrquestadorResponse orquestadorResponse = remoteResponse.Datos as OrquestadorResponse;
                CompraResponse = JsonConvert.DeserializeObject<CompraResponse>
                    (orquestadorResponse.mensaje);
                if (CompraResponse.Mensaje == "Membresia Renovada.")
                {
                        Paso3 = true;
                }
                else
                {
                    await dialogService.ShowAlertAsync("Ocurrió un error inesperado al enviar el pago.",
                        "Error", "OK");
                }
            }
            catch (Exception ex)
            {
                registroError.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Ocurrió un error inesperado al enviar el pago.",
                    "Error", "OK");
            }
        }
        /// <summary>
        /// Same flow as enviaPago, but it calls RenuevaMembresiaTienda and expects the text
        /// "Membresia Incompleta.". On that text it sets step 2 rather than step 3.
        /// </summary>
        public async Task enviaPagoTienda()
        {
            try
            {
                
                IsBusy = true;
                RemoteResponseDTO remoteResponse =
                await orquestadorService.RenuevaMembresiaTienda(RenuevaMembresia);
                IsBusy = false;
                if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    
                    await dialogService.ShowAlertAsync(remoteResponse.Error.Description, "Atención", "OK");
                    return;
                }
                OrquestadorResponse orquestadorResponse = remoteResponse.Datos as OrquestadorResponse;
                CompraResponse = JsonConvert.DeserializeObject<CompraResponse>
                    (orquestadorResponse.mensaje);
                if (CompraResponse.Mensaje == "Membresia Incompleta.")
                {
                        Paso2 = true;
                }
                else
                {
                    await dialogService.ShowAlertAsync("Ocurrió un error inesperado al enviar el pago.",
                        "Error", "OK");
                }
            }
            catch (Exception ex)
            {
                registroError.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Ocurrió un error inesperado al enviar el pago.",
                    "Error", "OK");
            }
        }

        /// <summary>
        /// A new Command is built on every get; it awaits Continuar.
        /// </summary>
        public ICommand ContinuarCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Continuar();
                });
            }
        }

        /// <summary>
        /// Moves to the next detail while one remains, otherwise navigates to the "login" action.
        /// For example, with 3 details index 1 selects index 2, and index 2 navigates away.
        /// </summary>
        private async Task Continuar()
        {
            if (indiceActual < _detalles.Length - 1)
            {
                seleccionaDetalle(indiceActual + 1);
            }
            else
            {
                await navigationService.ProcessAction("login");
            }
        }

        public ICommand PagarCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Pagar();
                });
            }
        }

        /// <summary>
        /// Checks the five card fields in order and stops at the first empty one with its own
        /// alert. Only then does it tokenize the card, charge it, and on a completed charge record
        /// the renewal.
        /// </summary>
        private async Task Pagar()
        {
            try
            {
                if (HolderName == "")
                {
                    await dialogService.ShowAlertAsync("Capture Nombre del titular", "Atención", "OK");
                    return;
                }
                if (Number == "")
                {
                    await dialogService.ShowAlertAsync("Capture Número de tarjeta", "Atención", "OK");
                    return;
                }
                if (ExpirationMonth == "")
                {
                    await dialogService.ShowAlertAsync("Capture Mes", "Atención", "OK");
                    return;
                }
                if (ExpirationYear == "")
                {
                    await dialogService.ShowAlertAsync("Capture Año", "Atención", "OK");
                    return;
                }
                if (Cvv2 == "")
                {
                    await dialogService.ShowAlertAsync("Capture CVC", "Atención", "OK");
                    return;
                }
                var card = new Card()
                {
                    HolderName = HolderName,
                    Number = Number,
                    ExpirationMonth = ExpirationMonth,
                    ExpirationYear = ExpirationYear,
                    Cvv2 = Cvv2,
                };
                // From here on, every exit path clears IsBusy: the tokenization failure, the
                // return after the charge, and the outer catch.
                IsBusy = true;
                Openpay.Xamarin.Abstractions.Token token = null;
                // A tokenization failure is handled on its own. It sends the exception to App
                // Center Crashes together with device properties, using an empty dictionary when
                // the device info plugin is unsupported, and reports the card data as invalid.
                try
                {
                    token = await CrossOpenpay.Current.CreateTokenFromCard(card);
                }
                catch (Exception ex)
                {
                    var propiedades = CrossDeviceInfo.IsSupported
                    ? new Dictionary<string, string>
                    {
                        {"DeviceId", CrossDeviceInfo.Current?.Id},
                        {"DeviceManufacturer", CrossDeviceInfo.Current?.Manufacturer},
                        {"DeviceModel", CrossDeviceInfo.Current?.Model},
                        {"DevicePlatform", CrossDeviceInfo.Current?.Platform.ToString()},
                        {"DeviceVersion", CrossDeviceInfo.Current?.Version},
                        {"DeviceVersionNumber", JsonConvert.SerializeObject(CrossDeviceInfo.Current?.VersionNumber)},
                        {"AppBuild", CrossDeviceInfo.Current?.AppBuild},
                        {"AppVersion", CrossDeviceInfo.Current?.AppVersion},
                        {"DeviceName", CrossDeviceInfo.Current?.DeviceName}
                    }
                    : new Dictionary<string, string>();
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, propiedades);
                    await dialogService.ShowAlertAsync("Datos de la tarjeta inválidos", "Atención", "OK");
                    IsBusy = false;
                    return;
                }
                // The device session id is passed to the charge as deviceDataId.
                string deviceSessionId = await CrossOpenpay.Current.CreateDeviceSessionId();
                // The cardholder name is split on single spaces. The first word becomes the first
                // name and the second the last name. A third word, if present, becomes the second
                // last name; otherwise the last name is repeated. For example, "Ana Ruiz Soto"
                // gives Ana / Ruiz / Soto, and "Ana Ruiz" gives Ana / Ruiz / Ruiz. A one-word name
                // leaves both last names empty.
                var nombretarjeta = Detalle.MEMBRESIA.NOMBRE_TARJETA.Split(' ');
                // Combines the detail's product fields, the membership holder's personal data and
                // the card token id. amount is Saldo cast to decimal, so Saldo 199.5 gives 199.5m.
                // The email and pin are each copied into both their own field and the matching
                // confirmation field.
                PagoDTO pagoDTO = new PagoDTO
                {
                    NOMBRE = this.Detalle.NOMBRE,
                    ID = this.Detalle.ID,
                    IMAGEN = this.Detalle.IMAGEN,
                    PRECIO = this.Detalle.PRECIO,
                    Producto = this.Detalle.Producto,
                    TV = this.Detalle.TV,
                    NV = this.Detalle.NV,
                    BENEFICIOS = new Beneficio[0],
                    cantidad = 1,
                    msi = PagoUnico ? 0 : 3,
                    ClaveAsesor = "",
                    IdProgramaVenta = RenuevaMembresia.IdProgramaVenta,
                    amount = (decimal)Detalle.Saldo,
                    strike = new Empty(),
                    deviceDataId = deviceSessionId,
                    Name = nombretarjeta[0],
                    last_name = nombretarjeta.Length > 1 ? nombretarjeta[1] : "",
                    last_name_mom = nombretarjeta.Length > 2 && nombretarjeta[2] != null ? nombretarjeta[2] : nombretarjeta.Length > 1 ? nombretarjeta[1] : "",
                    fecNac = Detalle.MEMBRESIA.FECHA_NACIMIENTO,
                    gen = Detalle.MEMBRESIA.Sexo,
                    email = this.Detalle.MEMBRESIA.EMAIL,
                    cemail = this.Detalle.MEMBRESIA.EMAIL,
                    lada = "55",
                    phone_number = "55 " + Detalle.MEMBRESIA.NUMERO,
                    pin = this.Detalle.MEMBRESIA.pin,
                    cpin = this.Detalle.MEMBRESIA.pin,
                    TokenId = token.Id,

                };
                RemoteResponseDTO remoteResponse;

                // Cobra performs the card charge. Its mensaje is later read as a PagoResponse
                // rather than a CompraResponse.
                remoteResponse = await orquestadorService.Cobra(pagoDTO);

                IsBusy = false;
                if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(remoteResponse.Error.Description, "Atención", "OK");
                    return;
                }
                OrquestadorResponse orquestadorResponse = remoteResponse.Datos as OrquestadorResponse;
                PagoResponse pagoResponse = JsonConvert.DeserializeObject<PagoResponse>
                    (orquestadorResponse.mensaje);
                // The renewal is recorded only after the card charge reports "completed". If
                // enviaPago then fails, the charge has already been made and the user is told.
                if (pagoResponse.status == "completed")
                {
                    // The receipt is built from the charge response (status, card id,
                    // authorization, transaction id) and replaces any earlier RECIBO before the
                    // renewal is sent.
                    this.RenuevaMembresia.RECIBO = new Recibo()
                    {
                        Status = pagoResponse.status,
                        CardId = pagoResponse.card.id,
                        Authorization = pagoResponse.authorization,
                        IdTrans = pagoResponse.id
                    };
                    await enviaPago();
                }
                else
                {
                    // Any status other than "completed" ends here with no renewal request sent.
                    await dialogService.ShowAlertAsync("No se pudo procesar el pago",
                        "Atención", "OK");
                }
            }
            catch (Exception ex)
            {
                registroError.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("No se pudo procesar el pago",
                    "Atención", "OK");
            }

        }

        /// <summary>
        /// Builds the same PagoDTO as Pagar, but with msi 0 and an empty TokenId since no card is
        /// tokenized, and charges through CobraTienda. Only an "in_progress" status fills
        /// RECIBO_TIENDA. That record takes the order id, the payment method reference, the amount,
        /// and a validity date five days after the local current time, and is then passed to
        /// enviaPagoTienda.
        /// </summary>
        async Task PagoTienda()
        {
            try
            {
                string deviceSessionId = await CrossOpenpay.Current.CreateDeviceSessionId();
                var nombretarjeta = Detalle.MEMBRESIA.NOMBRE_TARJETA.Split(' ');
                PagoDTO pagoDTO = new PagoDTO
                {
                    NOMBRE = this.Detalle.NOMBRE,
                    ID = this.Detalle.ID,
                    IMAGEN = this.Detalle.IMAGEN,
                    PRECIO = this.Detalle.PRECIO,
                    Producto = this.Detalle.Producto,
                    TV = this.Detalle.TV,
                    NV = this.Detalle.NV,
                    BENEFICIOS = new Beneficio[0],
                    cantidad = 1,
                    msi = 0,
                    ClaveAsesor = "",
                    IdProgramaVenta = RenuevaMembresia.IdProgramaVenta,
                    amount = (decimal)Detalle.Saldo,
                    strike = new Empty(),
                    deviceDataId = deviceSessionId,
                    Name = nombretarjeta[0],
                    last_name = nombretarjeta.Length > 1 ? nombretarjeta[1] : "",
                    last_name_mom = nombretarjeta.Length > 2 && nombretarjeta[2] != null ? nombretarjeta[2] : nombretarjeta.Length > 1 ? nombretarjeta[1] : "",
                    fecNac = Detalle.MEMBRESIA.FECHA_NACIMIENTO,
                    gen = Detalle.MEMBRESIA.Sexo,
                    email = this.Detalle.MEMBRESIA.EMAIL,
                    cemail = this.Detalle.MEMBRESIA.EMAIL,
                    lada = "55",
                    phone_number = "55 " + Detalle.MEMBRESIA.NUMERO,
                    pin = this.Detalle.MEMBRESIA.pin,
                    cpin = this.Detalle.MEMBRESIA.pin,
                    TokenId = "",
                };
                // IsBusy is set only after the session id and the DTO are ready. A failure before
                // this point still reaches the catch, which clears it.
                IsBusy = true;
                RemoteResponseDTO remoteResponse;

                remoteResponse = await orquestadorService.CobraTienda(pagoDTO);

                IsBusy = false;
                if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(remoteResponse.Error.Description, "Atención", "OK");
                    return;
                }
                OrquestadorResponse orquestadorResponse = remoteResponse.Datos as OrquestadorResponse;
                PagoResponse pagoResponse = JsonConvert.DeserializeObject<PagoResponse>
                    (orquestadorResponse.mensaje);
                if (pagoResponse.status == "in_progress")
                {
                    this.RenuevaMembresia.RECIBO_TIENDA = new ReciboTienda()
                    {
                        status = pagoResponse.status,
                        order_id = pagoResponse.order_id,
                        Fecha_Vigencia = DateTime.Now.AddDays(5),
                        ReferenciaOpenPay = pagoResponse.payment_method.reference,
                        Pago = pagoResponse.amount
                    };
                    // Notifies the view of the new store receipt before the renewal request is
                    // sent, so the reference can be shown even if that request fails.
                    RaisePropertyChanged(() => RenuevaMembresia);
                    await enviaPagoTienda();
                }
                else
                {
                    await dialogService.ShowAlertAsync("No se pudo procesar el pago",
                        "Atención", "OK");
                }
            }
            catch (Exception ex)
            {
                registroError.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("No se pudo procesar el pago",
                    "Atención", "OK");
            }
        }

        /// <summary>
        /// A new Command is built on every get; it awaits MuestraDocumentos.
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

        /// <summary>
        /// Opens the terms and privacy page through the "web" navigation action, using a fixed
        /// address.
        /// </summary>
        private async Task MuestraDocumentos()
        {
            await navigationService.ProcessAction("web", "https://www.membresias.example/legales/legales.html");
        }
        /// <summary>
        /// A new Command is built on every get; it awaits Recibo.
        /// </summary>
        public ICommand ReciboCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Recibo();
                });
            }
        }

        /// <summary>
        /// Builds a document viewer address by appending RECIBO_TIENDA.order_id, so it needs
        /// PagoTienda to have filled RECIBO_TIENDA first. It then opens that address through the
        /// "web" action.
        /// </summary>
        private async Task Recibo()
        {
            string url = "http://drive.google.com/viewerng/viewer?url=" +
               this.RenuevaMembresia.RECIBO_TIENDA.order_id;

            await navigationService.ProcessAction("web", url);
        }
    }
}

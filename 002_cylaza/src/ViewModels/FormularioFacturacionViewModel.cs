/*
 * Backs a billing-data form: it loads tax regimes for the chosen person type, derives CFDI uses
 * from the selected regime, and loads neighborhoods, municipality and state for a postal code, all
 * through the orchestrator service, whose JSON payloads are deserialized into model types. Pickers
 * are bound by position, so regimen, CFDI, coloniaSelected, tipoPersona and formaPago are list
 * indexes rather than ids. ObtenerDatosFiscales can prefill the form from an RFC lookup by calling
 * the loaders in a fixed order. EnviarFactura validates every field, turns the positions into ids,
 * and navigates onward with the address plus the memberships received at initialization.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using PanCardView.Extensions;
using cylaza.Helpers;
using cylaza.Model;
using cylaza.Services.Storage;
using cylaza.Views;
using Xamarin.Forms;
using static LorvoNo.Services.Container.ContainerService;
using LorvoNo.Constants;
using LorvoNo.ViewModels.Base;
using cylaza.Services.Orquestador;
using LorvoNo.Services.Remote;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Every bindable property raises change notification on set, including the Validator
    /// properties, so assigning a new Validator instance is what publishes a field's error state.
    /// </summary>
    public class FormularioFacturacionViewModel : ViewModelBase
    {
        /// <summary>
        /// Produces one Validator result per field check; EnviarFactura stores those results in the
        /// exposed Validator properties.
        /// </summary>
        private Validators _validator = new Validators();

        /// <summary>
        /// The loaders clear and refill these instances through the backing fields instead of
        /// replacing them, so the updates arrive as collection-change events rather than property
        /// changes.
        /// </summary>
        private ObservableCollection<RegimenFiscal> _regimenFiscal = new ObservableCollection<RegimenFiscal>();
        private ObservableCollection<UsoCFDI> _usosCFDI = new ObservableCollection<UsoCFDI>();
        private ObservableCollection<Colonia> _colonias = new ObservableCollection<Colonia>();

        /// <summary>
        /// Maps the formaPago picker position to the idTipoPago sent on submit: position 0 gives 1,
        /// 1 gives 2 and 2 gives 5; any other position falls outside the array.
        /// </summary>
        private int[] pago = {1, 2, 5};

        /// <summary>
        /// Both services are resolved once from the container in the constructor.
        /// </summary>
        private IOrquestadorService orquestadorService;
        private IStorageService storageService;

        /// <summary>
        /// 0 means persona física and 1 means persona moral; the services receive this value plus
        /// one.
        /// </summary>
        private int _tipoPersona;
        private string _RFC;
        private string _nombreRazonSocial;
        private string _apellidoPaterno;
        private string _apellidoMaterno;

        private int _formaPago;

        /// <summary>
        /// Index into regimenFiscal, not a regime id; _CFDI likewise indexes usosCFDI.
        /// </summary>
        private int _regimen;
        private int _CFDI;

        private string _codigoPostal;

        private string _municipio;
        private string _estado;
        private string _email;
        private string _telefono;
        /// <summary>
        /// Index into colonias; ObtenerDatosFiscales sets -1 when no name matches, and
        /// EnviarFactura rejects any value outside the list.
        /// </summary>
        private int _coloniaSelected;
        private string _numExt;
        private string _numInt;
        private string _calle;
        /// <summary>
        /// Expected RFC length for the current person type, set by CargaRegimenFiscal: 13 for
        /// física, 12 for moral.
        /// </summary>
        private int _sizeRFC;

        /// <summary>
        /// Label text for the name field, which is also passed as the field name in its validation
        /// message.
        /// </summary>
        private string _phNombreRazonSocial;

        private bool _isPersonaFisica;

        #region Validaciones

        private Validator _RFCValid = new Validator();
        private Validator _NombreValid = new Validator();
        private Validator _APaternoValid = new Validator();
        private Validator _AMaternoValid = new Validator();
        private Validator _RegimenFiscalValid = new Validator();
        private Validator _UsoCFDIValid = new Validator();
        private Validator _EmailValid = new Validator();
        private Validator _TelefonoValid = new Validator();
        private Validator _CodigoPostalValid = new Validator();
        private Validator _CalleValid = new Validator();

        /// <summary>
        /// Shared no-error validator used to clear the surname validators when surnames don't
        /// apply; both properties then hold this same instance.
        /// </summary>
        private Validator validatorVacio = new Validator() {Message = string.Empty, HasError = false};

        public string RFC
        {
            get => _RFC;
            set
            {
                _RFC = value;
                RaisePropertyChanged(() => RFC);
            }
        }

        public string nombreRazonSocial
        {
            get => _nombreRazonSocial;
            set
            {
                _nombreRazonSocial = value;
                RaisePropertyChanged(() => nombreRazonSocial);
            }
        }

        public string ApellidoPaterno
        {
            get => _apellidoPaterno;
            set
            {
                _apellidoPaterno = value;
                RaisePropertyChanged(() => ApellidoPaterno);
            }
        }

        public string ApellidoMaterno
        {
            get => _apellidoMaterno;
            set
            {
                _apellidoMaterno = value;
                RaisePropertyChanged(() => ApellidoMaterno);
            }
        }

        public int formaPago
        {
            get => _formaPago;
            set
            {
                _formaPago = value;
                RaisePropertyChanged(() => formaPago);
            }
        }

        public int CFDI
        {
            get => _CFDI;
            set
            {
                _CFDI = value;
                RaisePropertyChanged(() => CFDI);
            }
        }

        #region Collections

        public ObservableCollection<RegimenFiscal> regimenFiscal
        {
            get => _regimenFiscal;
            set
            {
                _regimenFiscal = value;
                RaisePropertyChanged(() => regimenFiscal);
            }
        }

        public ObservableCollection<UsoCFDI> usosCFDI
        {
            get => _usosCFDI;
            set
            {
                _usosCFDI = value;
                RaisePropertyChanged(() => usosCFDI);
            }
        }

        public ObservableCollection<Colonia> colonias
        {
            get => _colonias;
            set
            {
                _colonias = value;
                RaisePropertyChanged(() => colonias);
            }
        }

        #endregion

        public int tipoPersona
        {
            get => _tipoPersona;
            set
            {
                _tipoPersona = value;
                RaisePropertyChanged(() => tipoPersona);
            }
        }

        public int regimen
        {
            get => _regimen;
            set
            {
                _regimen = value;
                RaisePropertyChanged(() => regimen);
            }
        }

        public string codigoPostal
        {
            get => _codigoPostal;
            set
            {
                _codigoPostal = value;
                RaisePropertyChanged(() => codigoPostal);
            }
        }

        public int coloniaSelected
        {
            get => _coloniaSelected;
            set
            {
                _coloniaSelected = value;
                RaisePropertyChanged(() => coloniaSelected);
            }
        }

        public string NumInt
        {
            get => _numInt;
            set
            {
                _numInt = value;
                RaisePropertyChanged(() => NumInt);
            }
        }

        public string NumExt
        {
            get => _numExt;
            set
            {
                _numExt = value;
                RaisePropertyChanged(() => NumExt);
            }
        }

        public string municipio
        {
            get => _municipio;
            set
            {
                _municipio = value;
                RaisePropertyChanged(() => municipio);
            }
        }

        public string estado
        {
            get => _estado;
            set
            {
                _estado = value;
                RaisePropertyChanged(() => estado);
            }
        }

        public string email
        {
            get => _email;
            set
            {
                _email = value;
                RaisePropertyChanged(() => email);
            }
        }

        public string telefono
        {
            get => _telefono;
            set
            {
                _telefono = value;
                RaisePropertyChanged(() => telefono);
            }
        }

        public string Calle
        {
            get => _calle;
            set
            {
                _calle = value;
                RaisePropertyChanged(() => Calle);
            }
        }

        public int sizeRFC
        {
            get => _sizeRFC;
            set
            {
                _sizeRFC = value;
                RaisePropertyChanged(() => sizeRFC);
            }
        }

        public string phNombreRazonSocial
        {
            get => _phNombreRazonSocial;
            set
            {
                _phNombreRazonSocial = value;
                RaisePropertyChanged(() => phNombreRazonSocial);
            }
        }

        /// <summary>
        /// True only for física; CargaRegimenFiscal sets it together with sizeRFC and the name
        /// placeholder.
        /// </summary>
        public bool isPersonaFisica
        {
            get => _isPersonaFisica;
            set
            {
                _isPersonaFisica = value;
                RaisePropertyChanged(() => isPersonaFisica);
            }
        }

        #region Validators 2.0

        public Validator RFCValid
        {
            get => _RFCValid;
            set
            {
                _RFCValid = value;
                RaisePropertyChanged(() => RFCValid);
            }
        }

        public Validator NombreValid
        {
            get => _NombreValid;
            set
            {
                _NombreValid = value;
                RaisePropertyChanged(() => NombreValid);
            }
        }

        public Validator APaternoValid
        {
            get => _APaternoValid;
            set
            {
                _APaternoValid = value;
                RaisePropertyChanged(() => APaternoValid);
            }
        }

        public Validator AMaternoValid
        {
            get => _AMaternoValid;
            set
            {
                _AMaternoValid = value;
                RaisePropertyChanged(() => AMaternoValid);
            }
        }

        public Validator RegimenFiscalValid
        {
            get => _RegimenFiscalValid;
            set
            {
                _RegimenFiscalValid = value;
                RaisePropertyChanged(() => RegimenFiscalValid);
            }
        }

        public Validator UsoCFDIValid
        {
            get => _UsoCFDIValid;
            set
            {
                _UsoCFDIValid = value;
                RaisePropertyChanged(() => UsoCFDIValid);
            }
        }

        public Validator CodigoPostalValid
        {
            get => _CodigoPostalValid;
            set
            {
                _CodigoPostalValid = value;
                RaisePropertyChanged(() => CodigoPostalValid);
            }
        }

        public Validator EmailValid
        {
            get => _EmailValid;
            set
            {
                _EmailValid = value;
                RaisePropertyChanged(() => EmailValid);
            }
        }

        public Validator TelefonoValid
        {
            get => _TelefonoValid;
            set
            {
                _TelefonoValid = value;
                RaisePropertyChanged(() => TelefonoValid);
            }
        }

        public Validator CalleValid
        {
            get => _CalleValid;
            set
            {
                _CalleValid = value;
                RaisePropertyChanged(() => CalleValid);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Each read of Enviar builds a new Command whose action awaits EnviarFactura.
        /// </summary>
        public ICommand Enviar => new Command(async () => { await EnviarFactura(); });

        private ContenidoPopUp popUp = new ContenidoPopUp();

        /// <summary>
        /// Used for the regime and address payloads so that absent or null JSON members leave
        /// defaults instead of failing; ObtenerDatosFiscales deserializes without these settings.
        /// </summary>
        private JsonSerializerSettings settings = new JsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public FormularioFacturacionViewModel()
        {
            // Services come from the static container, so they must be registered before this view
            // model is constructed.
            storageService = Resolve<IStorageService>();
            orquestadorService = Resolve<IOrquestadorService>();

            // The handler only writes a line to the console; the subscription is keyed to this
            // instance.
            MessagingCenter.Subscribe<FormularioFacturacion, string>(this, "usoCFDI", (sender, arg) =>
            {
                Console.WriteLine(".........ok..........");
            });
        }

        /// <summary>
        /// Membership identifiers from navigation, forwarded unchanged with the address on submit;
        /// null if the navigation data was not a string array.
        /// </summary>
        private string[] Membresias;

        private bool regimenChange, cfdiChange;

        public override async Task InitializeAsync(object navigationData)
        {
            Membresias = navigationData as string[];
        }

        /// <summary>
        /// Reloads regimes for the current tipoPersona and resets the type-dependent form state.
        /// The list is cleared before the request, so a failed or throwing call leaves it empty;
        /// exceptions are only logged, and IsBusy is lowered either way.
        /// </summary>
        public async Task CargaRegimenFiscal()
        {
            IsBusy = true;

            _regimenFiscal.Clear();

            // Service id for the person type: tipoPersona 0 (física) becomes 1, and 1 (moral)
            // becomes 2.
            int idTipoPersona = _tipoPersona + 1;

            sizeRFC = idTipoPersona == 1 ? 13 : 12;

            // Surname errors are cleared on every type change, whichever type is chosen.
            APaternoValid = validatorVacio;
            AMaternoValid = validatorVacio;
            isPersonaFisica = idTipoPersona == 1 ? true : false;
            phNombreRazonSocial = idTipoPersona == 1 ? "Nombre" : "Nombre o Razón Social";

            #region Servicio

            try
            {
                RemoteResponseDTO response = await orquestadorService.ObtenRegimenFiscalCFDI(idTipoPersona.ToString());


                // A null Error counts as success, the same as NO_ERROR.
                if (response.Error == null || response.Error.No == ErrorCode.NO_ERROR)
                {
                    OrquestadorResponse datos = (OrquestadorResponse)response.Datos;
                    // The regime list arrives as a JSON string inside the mensaje field of the
                    // orchestrator response.
                    ResponseRegimenFiscal responseRegimenFiscal = JsonConvert.DeserializeObject<ResponseRegimenFiscal>(datos.mensaje, settings);

                    foreach (var dato in responseRegimenFiscal.datos.regimenCFDI)
                    {
                        _regimenFiscal.Add(dato);
                    }

                    Console.WriteLine("ok");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }


            #endregion

            IsBusy = false;
        }

        /// <summary>
        /// Precondition: regimen must index a loaded regime, or the indexer throws. Replaces the
        /// use list with that regime's uses, then sets regimenChange and clears cfdiChange.
        /// </summary>
        public async Task CargaUsoCFDI()
        {
            _usosCFDI.Clear();

            foreach (var data in _regimenFiscal[regimen].usoCFDI)
            {
                _usosCFDI.Add(data);
            }

            regimenChange = true;
            cfdiChange = false;
        }

        /// <summary>
        /// Looks up the address for codigoPostal. The old colonias are cleared only after the call
        /// returns, so a call that throws keeps the previous list, while a service error shows an
        /// alert and leaves the list empty with municipio and estado unchanged.
        /// </summary>
        public async Task CargaColonias()
        {
            IsBusy = true;

            #region Servicios

            try
            {
                RemoteResponseDTO response = await orquestadorService.ObtieneDireccion(codigoPostal);
                _colonias.Clear();

                if (response.Error == null || response.Error.No == ErrorCode.NO_ERROR)
                {
                    OrquestadorResponse datos = (OrquestadorResponse)response.Datos;
                    ResponseDireccionFiscal responseDireccion = JsonConvert.DeserializeObject<ResponseDireccionFiscal>(datos.mensaje, settings);

                    foreach (var dato in responseDireccion.datos.Colonias)
                    {
                        _colonias.Add(dato);
                    }

                    // Municipio and estado come from the same payload as the colonies, so they
                    // always match the last successful lookup.
                    municipio = responseDireccion.datos.Municipio;
                    estado = responseDireccion.datos.Estado;
                }
                else
                {
                    UserDialogs.Instance.Alert("No se encontraron colonias con este código postal,", "Error", "Ok");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            #endregion

            IsBusy = false;
        }

        /// <summary>
        /// Runs every validator before deciding, so all field errors surface together; no service
        /// call is made here, only navigation on success.
        /// </summary>
        public async Task EnviarFactura()
        {
            IsBusy = true;

            var errorApellidos = false; //auxiliar para validar errores

            // tipoPersona 1 validates the RFC as moral; any other value validates it as física.
            var tipoPersonaRfc = tipoPersona == 1 ? "moral" : "fisica";
            // Stored back uppercased, so the form shows the normalized RFC; null becomes empty for
            // the validator.
            RFC = !string.IsNullOrEmpty(RFC) ? RFC.ToUpper() : string.Empty;

            RFCValid = _validator.RFCValidator(RFC, tipoPersonaRfc);
            // regimen and CFDI are positions: one outside its loaded list counts as empty.
            RegimenFiscalValid = _validator.VoidValidator(regimen >= 0 && regimen < regimenFiscal.Count ? regimen.ToString() : "", "El Regimen Fiscal");
            UsoCFDIValid = _validator.VoidValidator(CFDI >= 0 && CFDI < usosCFDI.Count ? CFDI.ToString() : "", "El Uso de CFDI");
            CodigoPostalValid = _validator.CodigoPostalValidator(codigoPostal);
            EmailValid = _validator.EmailValidator(email);
            TelefonoValid = _validator.PhoneValidator(telefono);
            // The current placeholder doubles as the field label, so the message says Nombre or
            // Nombre o Razón Social to match the person type.
            NombreValid = _validator.VoidValidator(nombreRazonSocial, phNombreRazonSocial);

            // Surnames are required only for física; for moral their validators are cleared and
            // errorApellidos stays false.
            if (tipoPersona == 0)
            {
                APaternoValid = _validator.VoidValidator(ApellidoPaterno, "El apellido paterno");
                AMaternoValid = _validator.VoidValidator(ApellidoMaterno, "El apellido materno");
                errorApellidos = APaternoValid.HasError || AMaternoValid.HasError;
            }
            else
            {
                APaternoValid = validatorVacio;
                AMaternoValid = validatorVacio;
            }

            // coloniaSelected is range-checked here rather than by a Validator, so a bad colony
            // blocks submit with only the general alert.
            if (errorApellidos || RFCValid.HasError || RegimenFiscalValid.HasError || UsoCFDIValid.HasError || CodigoPostalValid.HasError || EmailValid.HasError ||
                TelefonoValid.HasError || NombreValid.HasError || coloniaSelected < 0 || coloniaSelected >= colonias.Count)
            {
                IsBusy = false;
                await UserDialogs.Instance.AlertAsync("Verifica los datos", "Error");
            }
            else
            {
                // The three positions index their current lists; each was checked above to be in
                // range.
                DireccionFiscalActualiza direccionFiscal = new DireccionFiscalActualiza()
                {
                    codigoPostal = codigoPostal,
                    idColonia = colonias[coloniaSelected].idColonia,
                    calle = string.IsNullOrEmpty(Calle) ? "" : Calle,
                    numExterior = string.IsNullOrEmpty(NumExt) ? "" : NumExt,
                    numInterior = string.IsNullOrEmpty(NumInt) ? "" : NumInt,
                    idRegimenFiscal = regimenFiscal[regimen].idRegimenFiscal,
                    idUsoCFDI = usosCFDI[CFDI].idUsoCFDI,
                    idTipoPersona = tipoPersona + 1,
                    nombreRazonSocial = nombreRazonSocial,
                    apellidoPaterno = ApellidoPaterno,
                    apellidoMaterno = ApellidoMaterno,
                    rfc = RFC,
                    email = email,
                    telefono = telefono,
                    idTipoPago = pago[formaPago]
                };

                // Bundles the address with the Membresias received in InitializeAsync for the next
                // screen.
                DireccionFiscalMembresias membresias = new DireccionFiscalMembresias();
                membresias.direccion = direccionFiscal;
                membresias.membresias = Membresias;

                // IsBusy is lowered only after ProcessAction returns.
                await navigationService.ProcessAction("lista_membresias_facturables", membresias);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Prefills the form from the fiscal data on file for the typed RFC. Nothing happens until
        /// the RFC has the length expected for the selected type; for example, with física (0)
        /// selected a 12-character RFC returns at once and a 13-character one triggers the lookup.
        /// </summary>
        public async Task ObtenerDatosFiscales()
        {
            int longitudRFC;
            longitudRFC = _tipoPersona == 0 ? 13 : 12;

            if (RFC.Length != longitudRFC)
            {
                return;
            }

            try
            {
                IsBusy = true;
                RemoteResponseDTO response = await orquestadorService.ConsultaDatosFiscales(RFC);

                // Any other error code leaves the form unchanged.
                if (response.Error.No == ErrorCode.NO_ERROR)
                {
                    OrquestadorResponse datos = (OrquestadorResponse)response.Datos;
                    // Deserialized without the lenient settings the loaders use.
                    ConsultaDireccionFiscalResponse responseResult = JsonConvert.DeserializeObject<ConsultaDireccionFiscalResponse>(datos.mensaje);

                    // The type must be set before CargaRegimenFiscal, which reloads the regimes
                    // for it and resets sizeRFC, the placeholder and the surname validators; that
                    // call also lowers IsBusy while this method goes on.
                    tipoPersona = responseResult.datos.datosFiscales.tipoPersona.ToLower() == "moral" ? 1 : 0;
                    await CargaRegimenFiscal();

                    nombreRazonSocial = responseResult.datos.datosFiscales.nombreRazonSocial;
                    ApellidoPaterno = responseResult.datos.datosFiscales.apPaterno;
                    ApellidoMaterno = responseResult.datos.datosFiscales.apMaterno;
                    // The regime is matched by numeric key after Convert.ToInt32 on the stored
                    // key. If none matches, IndexOf returns -1, the indexing below throws, and the
                    // catch ends the prefill with the later fields unset.
                    var objectRegimenFiscal = regimenFiscal
                        .Where(r => r.claveRegimenFiscal.Equals(Convert.ToInt32(responseResult.datos.datosFiscales.clvRegimenFiscal))).FirstOrDefault();
                    int indiceRegimen = regimenFiscal.IndexOf(objectRegimenFiscal);
                    regimen = indiceRegimen;

                    // The use is matched by key, ignoring case, within the matched regime's own
                    // use list.
                    var usoCfdi = regimenFiscal[indiceRegimen].usoCFDI
                        .Where(c => c.claveUsoCFDI.ToLower().Equals(responseResult.datos.datosFiscales.clvUsoCFDI.ToLower())).FirstOrDefault();
                    CFDI = regimenFiscal[indiceRegimen].usoCFDI.FindIndex(usoCfdi);

                    codigoPostal = responseResult.datos.datosFiscales.codigoPostal;
                    // Colonias must be reloaded for the new postal code before a colony can be
                    // matched by name.
                    await CargaColonias();

                    var coloniaEncontrada = colonias.Where(c => c.colonia.ToLower().Equals(responseResult.datos.datosFiscales.colonia.ToLower()))
                        .FirstOrDefault();

                    // -1 when no colony name matches (ignoring case); EnviarFactura then refuses
                    // to submit.
                    coloniaSelected = colonias.IndexOf(coloniaEncontrada);

                    Calle = responseResult.datos.datosFiscales.calle;
                    NumInt = responseResult.datos.datosFiscales.numeroInterior;
                    NumExt = responseResult.datos.datosFiscales.numeroExterior;
                    // The email is stored lowercased.
                    email = responseResult.datos.datosFiscales.correo.ToLower();
                    telefono = responseResult.datos.datosFiscales.telefono;
                }
            }
            catch (Exception)
            {
                IsBusy = false;
            }

            IsBusy = false;
        }
    }
}

/*
 * Drives the membership renewal screen: it loads the catalogue of membership cards, checks the
 * membership number the user typed, and then either redeems an optional code or puts one card into
 * a single-slot cart that is turned into purchase details for payment. CargaTarjetas must run
 * before validation, because ValidaMembresia walks Tarjetas to refresh the renewal card from the
 * catalogue. Validar chains ValidaMembresia with either the code check or AgregaTarjeta, and
 * Comprar reads the MembresiaRenovar that a successful validation stored. The cart (Carro) is
 * shared by AgregaTarjeta, QuitaTarjeta and sumarizaCarro, which keeps Items and TotalCarro in
 * step with it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using LorvoNo.Constants;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using cylaza.Model;
using Xamarin.Forms;
using LorvoNo.Services.Container;
using cylaza.Services.Storage;
using cylaza.Services.Orquestador;
using cylaza.Services.Crypto;


namespace cylaza.ViewModels
{
    public class RegistroRenovacionViewModel : ViewModelBase
    {        
        private IStorageService storageService;
        private IOrquestadorService orquestadorService;
        private ICryptoService cryptoService;

        public RegistroRenovacionViewModel viewModelRenovacion { get; set; }


        private string _codigo;
        private string _membresia;
        private List<ContenedorTarjeta> _tarjetas;
        private ObservableCollection<ContenedorTarjeta> _carro;
        private bool _muestraCarro;
        private bool _muestraTarjetas;
        /// <summary>
        /// Cart unit count as text; it is an empty string when the cart holds no units, so a zero
        /// is never shown.
        /// </summary>
        private string _items;
        /// <summary>
        /// Sum of Cantidad times PRECIO over Carro, recomputed only by sumarizaCarro.
        /// </summary>
        private double _totalCarro;
        /// <summary>
        /// Set by ValidaMembresia from the same login response as TarjetaRenovar; Comprar refuses
        /// to build a purchase while this is null.
        /// </summary>
        private Membresia _membresiaRenovar;
        private Tarjeta _tarjetaRenovar;

        private CompraMembresia _compraMembresia;

        /// <summary>
        /// Receives every exception caught by this view model before the generic alert is shown.
        /// </summary>
        private Services.AppCenter.RegistroError ac = new Services.AppCenter.RegistroError();


        public RegistroRenovacionViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();

            // Carro starts empty rather than null, so AgregaTarjeta and sumarizaCarro can
            // enumerate it before anything is added.
            Carro = new ObservableCollection<ContenedorTarjeta>();
            Items = "";
        }

        public double TotalCarro
        {
            get { return _totalCarro; }
            set
            {
                _totalCarro = value;
                RaisePropertyChanged(() => TotalCarro);
            }
        }
        public bool MuestraCarro
        {
            get { return _muestraCarro; }
            set
            {
                _muestraCarro = value;
                RaisePropertyChanged(() => MuestraCarro);
            }
        }
        public bool MuestraTarjetas
        {
            get { return _muestraTarjetas; }
            set
            {
                _muestraTarjetas = value;
                RaisePropertyChanged(() => MuestraTarjetas);
            }
        }
        /// <summary>
        /// Primer paso de la renovación: el catálogo (visible junto con MuestraTarjetas)
        /// </summary>
        public bool Paso1 => true;
        public ObservableCollection<ContenedorTarjeta> Carro
        {
            get { return _carro; }
            set
            {
                _carro = value;
                RaisePropertyChanged(() => Carro);
            }
        }
        public string Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }
        public string Codigo
        {
            get { return _codigo; }
            set
            {
                _codigo = value;
                RaisePropertyChanged(() => Codigo);
            }
        }

        public string Membresia
        {
            get { return _membresia; }
            set
            {
                _membresia = value;
                RaisePropertyChanged(() => Membresia);
            }
        }

        public Membresia MembresiaRenovar
        {
            get { return _membresiaRenovar; }
            set
            {
                _membresiaRenovar = value;
                RaisePropertyChanged(() => MembresiaRenovar);
            }
        }

        public Tarjeta TarjetaRenovar
        {
            get { return _tarjetaRenovar; }
            set
            {
                _tarjetaRenovar = value;
                RaisePropertyChanged(() => TarjetaRenovar);
            }
        }

        public CompraMembresia CompraMembresia
        {
            get { return _compraMembresia; }
            set
            {
                _compraMembresia = value;
                RaisePropertyChanged(() => CompraMembresia);
            }
        }

        public List<ContenedorTarjeta> Tarjetas
        {
            get { return _tarjetas; }
            set
            {
                _tarjetas = value;
                RaisePropertyChanged(() => Tarjetas);
            }
        }

        #region Commands

        /// <summary>
        /// Each read of this property creates a fresh Command wrapping CargaTarjetas.
        /// </summary>
        public ICommand CargaTarjetasCommand => new Command(async () => await CargaTarjetas());
        private async Task CargaTarjetas()
        {
            // IsBusy is cleared right after the call and before the error check, so the busy state
            // also ends when an alert follows.
            IsBusy = true;
            var response = await orquestadorService.TiposMembresia();
            IsBusy = false;

            if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
            {
                await this.dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                return;
            }

            // On success, Datos holds an OrquestadorResponse whose mensaje is a JSON array of
            // Tarjeta.
            OrquestadorResponse oResponse = (OrquestadorResponse)response.Datos;
            Tarjeta[] tarjetasResponse = JsonConvert.DeserializeObject<Tarjeta[]>(oResponse.mensaje);
            // The comparison puts y before x, which gives descending price: prices 100, 300, 200
            // become 300, 200, 100. Equal prices return 0, and Array.Sort is not stable, so their
            // relative order may change.
            Array.Sort(tarjetasResponse, (Tarjeta x, Tarjeta y) =>
            {
                var yPrecio = y.PRECIO;
                var xPrecio = x.PRECIO;
                var comparacion = 0;
                if (yPrecio > xPrecio)
                {
                    comparacion = 1;
                }
                else if (yPrecio < xPrecio)
                {
                    comparacion = -1;
                } else {
                    comparacion = 0;
                }
                return comparacion;
            });

            List<ContenedorTarjeta> paraMostrar = new List<ContenedorTarjeta>();

            foreach (var item in tarjetasResponse)
            {
                // Each card is wrapped together with a reference to this view model.
                paraMostrar.Add(new ContenedorTarjeta(item,this));
            }

            // Assigning a whole new list raises Tarjetas once instead of once per card.
            this.Tarjetas = paraMostrar;
        

        }


        public ICommand ValidarCommand => new Command(async () => await Validar());
        private async Task Validar()
        {
            // The membership is always checked first; a failed check has already shown its own
            // alert, so nothing else happens here.
            var puedeContinuar =  await ValidaMembresia();

            if (puedeContinuar)
            {
                // A non-empty code takes the redemption path; otherwise the membership's own card
                // goes into the cart.
                if (Codigo != null  && Codigo != "")
                {
                    // The code is sent in the form returned by cryptoService.Encode, not as typed.
                    var codigo = cryptoService.Encode(Codigo);
                    IsBusy = true;
                    var response = await this.orquestadorService.ValidaCodigo(codigo);
                    IsBusy = false;

                    if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                    {
                        // Only an error description of exactly "300" gets the
                        // catalogue-restriction message; every other failure is reported as an
                        // invalid code.
                        if (response.Error.Description == "300")
                        {

                            await this.dialogService.ShowAlertAsync("Este código solo puede ser usado en las membresías que muestra el catálogo.", "Atención", "OK");

                            return;
                        }
                        else
                        {
                            await this.dialogService.ShowAlertAsync("Código inválido", "Atención", "OK");
                            return;
                        }

                    }

                    OrquestadorResponse oResponse = (OrquestadorResponse) response.Datos;
                    // The code response's mensaje is a JSON array of DetalleCompra. The first
                    // entry gets a fresh CompraMembresia before the array goes to the "renovacion"
                    // navigation action.
                    DetalleCompra[] detalles = JsonConvert.DeserializeObject<DetalleCompra[]>(oResponse.mensaje);
                    detalles[0].Datos = new CompraMembresia();
                    await this.navigationService.ProcessAction("renovacion", detalles);
                } else {
                    // TarjetaRenovar was set by ValidaMembresia just above, with catalogue values
                    // copied in when its Producto matched.
                    ContenedorTarjeta contenedorTarjeta = new ContenedorTarjeta(this.TarjetaRenovar,this);
                    this.AgregaTarjeta(contenedorTarjeta);


                }
                
            }
        }


        public ICommand AbreCarroCommand => new Command(async () => await AbreCarro());
        /// <summary>
        /// AbreCarro and CierraCarro only toggle MuestraCarro; the cart contents are untouched.
        /// </summary>
        private async Task AbreCarro()
        {
            MuestraCarro = true;
        }
        public ICommand CierraCarroCommand => new Command(async () => await CierraCarro());
        private async Task CierraCarro()
        {
            this.MuestraCarro = false;
        }


        /// <summary>
        /// Checks the membership by calling Login with a blank Email and Pin, sending only the
        /// membership number and the application id; any error code is shown as an invalid number.
        /// It returns true only after the response has been parsed and both renewal objects are
        /// set.
        /// </summary>
        private async Task<bool> ValidaMembresia()
        {
            try
            {

                LoginData data = new LoginData();
                data.Email = "";
                data.Pin = "";
                data.Membresia = Membresia;
                data.idAplicacion = App.idAplicacion;

                IsBusy = true;
                RemoteResponseDTO response = await this.orquestadorService.Login(data);
                IsBusy = false;
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await this.dialogService.ShowAlertAsync("Número de membresía inválido.", "Atención", "OK");
                    return false;
                }

                OrquestadorResponse oResponse = (OrquestadorResponse)response.Datos;
                // The same mensaje JSON is read twice, once as Membresia and once as Tarjeta, so
                // both objects come from one response.
                MembresiaRenovar = JsonConvert.DeserializeObject<Membresia>(oResponse.mensaje);
                TarjetaRenovar = JsonConvert.DeserializeObject<Tarjeta>(oResponse.mensaje);

                // When a catalogue card has the same Producto, its fields overwrite the renewal
                // card, so price, name, image, benefits and ID follow the catalogue; with no
                // match, the login response values stay. The loop doesn't stop at the first match,
                // so the last matching card wins.
                foreach (ContenedorTarjeta itemTarjeta in this.Tarjetas)
                {
                    if (itemTarjeta.Tarjeta.Producto == TarjetaRenovar.Producto)
                    {
                        TarjetaRenovar.Producto = itemTarjeta.Tarjeta.Producto;
                        TarjetaRenovar.TV = itemTarjeta.Tarjeta.TV;
                        TarjetaRenovar.PRECIO = itemTarjeta.Tarjeta.PRECIO;
                        TarjetaRenovar.NV = itemTarjeta.Tarjeta.NV;
                        TarjetaRenovar.NOMBRE = itemTarjeta.Tarjeta.NOMBRE;
                        TarjetaRenovar.IMAGEN = itemTarjeta.Tarjeta.IMAGEN;
                        TarjetaRenovar.FecVigenciaPV = itemTarjeta.Tarjeta.FecVigenciaPV;
                        TarjetaRenovar.BENEFICIOS = itemTarjeta.Tarjeta.BENEFICIOS;
                        TarjetaRenovar.ID = itemTarjeta.Tarjeta.ID;
                        
                    }
                }


                return true;


            }
            catch (Exception err)
            {
                ac.RegistroAppCenter(err);
                // IsBusy is reset here because the exception may come after it was set to true.
                IsBusy = false;
                await this.dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
                return false;
            }
        }

        public ICommand ComprarCommand => new Command(async () => await Comprar());
        private async Task Comprar()
        {
            // MembresiaRenovar is only set by a successful validation, so buying before Validar
            // shows the invalid-membership alert.
            if (MembresiaRenovar != null)
            {
                int count = Carro.Count;
                // With a valid membership but an empty cart, Comprar does nothing and shows no
                // message.
                if (count > 0)
                {

                    DetalleCompra[] detalles = new DetalleCompra[count];
                    int auxCount = 0;
                    // One DetalleCompra is built per cart entry. Buyer data always comes from the
                    // first socio of the membership, so Socios must hold at least one entry.
                    foreach (ContenedorTarjeta item in Carro)
                    {
                        CompraMembresia datos = new CompraMembresia();
                        datos.NOMBRE = MembresiaRenovar.Socios[0].NOMBRE;
                        datos.PATERNO = MembresiaRenovar.Socios[0].PATERNO;
                        datos.MATERNO = MembresiaRenovar.Socios[0].MATERNO;
                        datos.CORREO = MembresiaRenovar.EMAIL;
                        datos.FECHA_NACIMIENTO = MembresiaRenovar.FECHA_NACIMIENTO;
                        // A phone shorter than its two-digit area code leaves the number empty.
                        var telefono = (MembresiaRenovar.telTelefono ?? "").Trim().PadRight(2);
                        // For "5512345678", LADA becomes "55" and TELEFONO becomes "12345678".
                        datos.LADA = telefono.Substring(0, 2).Trim();
                        datos.TELEFONO = telefono.Substring(2);
                        datos.SEXO = MembresiaRenovar.Sexo;
                        datos.IdProgramaVenta = MembresiaRenovar.idProgramaVenta;
                        DetalleCompra detalle = new DetalleCompra();

                        detalle.Datos = datos;
                        // Renewals carry no discount; product and price fields are copied from the
                        // cart card as they are.
                        detalle.Descuento = 0;
                        detalle.ID = item.Tarjeta.ID;
                        detalle.IMAGEN = item.Tarjeta.IMAGEN;
                        detalle.NOMBRE = item.Tarjeta.NOMBRE;
                        detalle.NV = item.Tarjeta.NV;
                        detalle.PRECIO = item.Tarjeta.PRECIO;
                        detalle.Producto = item.Tarjeta.Producto;
                        detalle.TV = item.Tarjeta.TV;
                        detalle.MEMBRESIA = MembresiaRenovar;
                       

                        detalles[auxCount] = detalle;
                        auxCount += 1;


                    }
                    // The filled array goes to the "PagarRenovacion" navigation action.
                    await this.navigationService.ProcessAction("PagarRenovacion", detalles);
                }
            }
            else
            {

                await this.dialogService.ShowAlertAsync("Número de membresía inválido.", "Atención", "OK");
            }
        }
       

        /// <summary>
        /// Rebuilds the cart totals from scratch. With one card of Cantidad 1 and PRECIO 1500,
        /// Items becomes "1" and TotalCarro becomes 1500; an empty cart gives "" and 0. Call it
        /// after every change to Carro or to a Cantidad.
        /// </summary>
        public void sumarizaCarro()
        {
            var items = 0;
            var total = (double)0;
            foreach (ContenedorTarjeta item in Carro)
            {
                items += item.Cantidad;
                total += item.Cantidad * item.Tarjeta.PRECIO;
            }

            Items = (items <= 0) ? "" : items.ToString();
            TotalCarro = total;
        }

        /// <summary>
        /// Adds a card only when it isn't counted yet (Cantidad 0) and the cart is empty, raising
        /// Cantidad to 1 and opening the cart, so the cart holds at most one card with one unit. If
        /// anything is already in the cart, the user is told only one membership can be renewed; a
        /// card whose Cantidad is above zero is ignored without a message.
        /// </summary>
        public async Task AgregaTarjeta(ContenedorTarjeta contenedorTarjetaAgregar)
        {
            bool tarjetaEnCarro = false;

                foreach (var item in Carro)
                {
                    if (item.Tarjeta.ID == contenedorTarjetaAgregar.Tarjeta.ID)
                    {
                        tarjetaEnCarro = true;
                        break;
                    }

                }
                if (contenedorTarjetaAgregar.Cantidad == 0)
                {

                    if (Carro.Count == 0)
                    {
                        contenedorTarjetaAgregar.Cantidad += 1;
                        if (!tarjetaEnCarro)
                        {
                             Carro.Add(contenedorTarjetaAgregar);
                        }

                        sumarizaCarro();
                        MuestraCarro = true;
                    }
                    else
                    {
                        await this.dialogService.ShowAlertAsync("Solo se puede realizar la renovación de una membresía", "Atención", "OK");

                    }

                }
            

        }
        /// <summary>
        /// Removes one unit; the entry leaves Carro once its Cantidad reaches 0, and a card already
        /// at 0 is left untouched.
        /// </summary>
        public async Task  QuitaTarjeta(ContenedorTarjeta contenedorTarjetaQuitar)
        {
            if (contenedorTarjetaQuitar.Cantidad > 0)
            {
                contenedorTarjetaQuitar.Cantidad -=  1;
                if (contenedorTarjetaQuitar.Cantidad == 0)
                {
                    Carro.Remove(contenedorTarjetaQuitar);
                }
                sumarizaCarro();

            }

        }
        #endregion



    }
}

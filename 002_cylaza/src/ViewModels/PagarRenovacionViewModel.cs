/*
 * Runs a multi-step screen for paying membership renewals, either by card or by store payment.
 * InitializeAsync takes an array of DetalleCompra, totals their balances and opens step 1. Comprar
 * checks the terms and the payment method, then either moves to step 2 for card entry or sends a
 * store order at once. Every payment path builds its request through GetCompraMembresiaRequest and
 * sends it with orquestadorService. The JSON reply is written back into the matching details, and
 * step 2 or step 3 is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Openpay.Xamarin;
using Openpay.Xamarin.Abstractions;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Crypto;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class PagarRenovacionViewModel : ViewModelBase
    {
        private readonly ICryptoService cryptoService;
        private bool _acepta;
        private bool _asesorInbursa;
        private bool _asesorCylaza;
        private CompraResponse _compraResponse;
        private ObservableCollection<DetalleCompra> detallesCompra = new ObservableCollection<DetalleCompra>();

        private DateTime _fecha;
        private DateTime _fechaLimite;
        private DateTime _fechaMinima;

        private DetalleCompra _detalle;

        /// <summary>
        /// Holds the array received on navigation. indicePago indexes into it to pick the payer
        /// data. Detalles is the observable collection the view shows, and payment results are
        /// written back into it.
        /// </summary>
        private DetalleCompra[] _detalles;
        private bool _pagarRenovacion;
        private bool _pagoEfectivo;
        private bool _pagoMeses;
        private bool _pagoTarjeta;
        private bool _pagoUnico;
        private bool _paso1;
        private bool _paso2;
        private bool _paso3;
        /// <summary>
        /// The total of every detail's Saldo, computed in InitializeAsync. Both the card and the
        /// store request send this total as the payment amount.
        /// </summary>
        private double _saldo;
        private double _saldoMeses;
        private RenuevaMembresia _renuevaMembresia;
        private bool _todosValidos;
        private bool _validaAsesores;
        /// <summary>
        /// While this is false, both advisor setters end by clearing both advisor flags, whatever
        /// value was assigned.
        /// </summary>
        private bool _ventaAsesor;
        private bool asesorValidado;
        private RegistroError appCenter = new RegistroError();
        private string _colorActiveButton;
        private string _correo;
        private string _cvv2;
        private string _expirationMonth;
        private string _expirationYear;
        private string _holderName;
        /// <summary>
        /// Selects which entry of _detalles supplies the payer data in GetCompraMembresiaRequest.
        /// Every caller in this file sets it to 0 before building a request.
        /// </summary>
        private int indicePago;
        private string _number;
        readonly IOrquestadorService orquestadorService;
        private string _sexo;
        private IStorageService storageService;

        /// <summary>
        /// Allows dates from 70 years ago up to now and resolves the storage, orchestrator and
        /// crypto services from the container. The resource indexer throws if CreamBlueColor is not
        /// defined in Application.Current.Resources.
        /// </summary>
        public PagarRenovacionViewModel()
        {
            FechaLimite = DateTime.Now;
            FechaMinima = DateTime.Now.AddYears(-70);
            Detalle = new DetalleCompra();
            Detalle.Datos = new CompraMembresia();

            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();

            AceptaTyC = false;
            // Card fields start as empty strings because ValidaInfoTDC tests each one against ""
            // to decide what is still missing.
            Cvv2 = "";
            HolderName = "";
            Number = "";
            ExpirationMonth = "";
            ExpirationYear = "";
            _pagarRenovacion = true;
            _colorActiveButton = ((Color) Application.Current.Resources["CreamBlueColor"]).ToHex();
        }

        public bool AceptaTyC
        {
            get => _acepta;
            set
            {
                _acepta = value;
                RaisePropertyChanged(() => AceptaTyC);
            }
        }

        public string Cvv2
        {
            get => _cvv2;
            set
            {
                _cvv2 = value;
                RaisePropertyChanged(() => Cvv2);
            }
        }

        public string ExpirationYear
        {
            get => _expirationYear;
            set
            {
                _expirationYear = value;
                RaisePropertyChanged(() => ExpirationYear);
            }
        }

        public string ExpirationMonth
        {
            get => _expirationMonth;
            set
            {
                _expirationMonth = value;
                RaisePropertyChanged(() => ExpirationMonth);
            }
        }

        public string HolderName
        {
            get => _holderName;
            set
            {
                _holderName = value;
                RaisePropertyChanged(() => HolderName);
            }
        }

        public string Number
        {
            get => _number;
            set
            {
                _number = value;
                RaisePropertyChanged(() => Number);
            }
        }

        /// <summary>
        /// PagoUnico and PagoMeses are kept as opposites: setting either one writes the other's
        /// field and raises both. Their value later decides msi in a card request: 0 for a single
        /// payment and 3 for installments.
        /// </summary>
        public bool PagoUnico
        {
            get => _pagoUnico;
            set
            {
                _pagoUnico = value;
                _pagoMeses = !_pagoUnico;

                RaisePropertyChanged(() => PagoUnico);
                RaisePropertyChanged(() => PagoMeses);
            }
        }

        public bool PagoMeses
        {
            get => _pagoMeses;
            set
            {
                _pagoMeses = value;
                _pagoUnico = !_pagoMeses;

                RaisePropertyChanged(() => PagoUnico);
                RaisePropertyChanged(() => PagoMeses);
            }
        }

        public DetalleCompra Detalle
        {
            get => _detalle;
            set
            {
                _detalle = value;
                RaisePropertyChanged(() => Detalle);
            }
        }

        public DateTime FechaLimite
        {
            get => _fechaLimite;
            set
            {
                _fechaLimite = value;
                RaisePropertyChanged(() => FechaLimite);
            }
        }

        public DateTime FechaMinima
        {
            get => _fechaMinima;
            set
            {
                _fechaMinima = value;
                RaisePropertyChanged(() => FechaMinima);
            }
        }

        public double Saldo
        {
            get => _saldo;
            set
            {
                _saldo = value;
                RaisePropertyChanged(() => Saldo);
            }
        }

        public CompraResponse CompraResponse
        {
            get => _compraResponse;
            set
            {
                _compraResponse = value;
                RaisePropertyChanged(() => CompraResponse);
            }
        }

        public double SaldoMeses
        {
            get => _saldoMeses;
            set
            {
                _saldoMeses = value;
                RaisePropertyChanged(() => SaldoMeses);
            }
        }

        public string CORREO
        {
            get => _correo;
            set
            {
                _correo = value;
                RaisePropertyChanged(() => CORREO);
            }
        }

        public ObservableCollection<DetalleCompra> Detalles
        {
            get => detallesCompra;
            set
            {
                detallesCompra = value;
                RaisePropertyChanged(() => Detalles);
            }
        }

        public RenuevaMembresia RenuevaMembresia
        {
            get => _renuevaMembresia;
            set
            {
                _renuevaMembresia = value;
                RaisePropertyChanged(() => RenuevaMembresia);
            }
        }

        public bool TodosValidos
        {
            get => _todosValidos;
            set
            {
                _todosValidos = value;
                RaisePropertyChanged(() => TodosValidos);
            }
        }

        /// <summary>
        /// The three step flags act like radio buttons. Setting one to true clears the other two
        /// and notifies both. Setting one to false leaves the others as they are, so it is possible
        /// for no step to be active.
        /// </summary>
        public bool Paso1
        {
            get => _paso1;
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
            get => _paso2;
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
            get => _paso3;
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

        /// <summary>
        /// Assigning one advisor flag sets the other to its opposite, and a true value turns
        /// ValidaAsesores on. If _ventaAsesor is false, both flags are cleared afterwards. Example:
        /// assigning true with _ventaAsesor false leaves both flags false but ValidaAsesores true.
        /// </summary>
        public bool AsesorInbursa
        {
            get => _asesorInbursa;
            set
            {
                _asesorInbursa = value;
                _asesorCylaza = !_asesorInbursa;

                if (_asesorInbursa) _validaAsesores = true;

                if (!_ventaAsesor)
                {
                    _asesorCylaza = false;
                    _asesorInbursa = false;
                }

                RaisePropertyChanged(() => AsesorInbursa);
                RaisePropertyChanged(() => AsesorCylaza);
                RaisePropertyChanged(() => ValidaAsesores);
            }
        }

        /// <summary>
        /// Mirrors AsesorInbursa with the roles swapped. It shares the same _ventaAsesor reset and
        /// also leaves ValidaAsesores true when the assigned value was true.
        /// </summary>
        public bool AsesorCylaza
        {
            get => _asesorCylaza;
            set
            {
                _asesorCylaza = value;
                _asesorInbursa = !_asesorCylaza;

                if (_asesorCylaza) _validaAsesores = true;

                if (!_ventaAsesor)
                {
                    _asesorCylaza = false;
                    _asesorInbursa = false;
                }

                RaisePropertyChanged(() => AsesorInbursa);
                RaisePropertyChanged(() => AsesorCylaza);
                RaisePropertyChanged(() => ValidaAsesores);
            }
        }

        public bool ValidaAsesores
        {
            get => _validaAsesores;
            set
            {
                _validaAsesores = value;
                RaisePropertyChanged(() => ValidaAsesores);
            }
        }

        /// <summary>
        /// Card and store payment exclude each other only when one is set to true. Setting either
        /// to false leaves both false, and Comprar rejects that state with an alert.
        /// </summary>
        public bool PagoTarjeta
        {
            get => _pagoTarjeta;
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

        public bool PagoEfectivo
        {
            get => _pagoEfectivo;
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

        public bool PagarRenovacion
        {
            get => _pagarRenovacion;
            set
            {
                _pagarRenovacion = value;
                RaisePropertyChanged(() => PagarRenovacion);
            }
        }

        public string ColorActiveButton
        {
            get => _colorActiveButton;
            set
            {
                _colorActiveButton = value;
                RaisePropertyChanged(() => ColorActiveButton);
            }
        }

        /// <summary>
        /// Expects navigationData to be a DetalleCompra array. Any other type yields null, and the
        /// first foreach then throws. Every detail is marked not valid before its balances are
        /// added and it is appended to Detalles. Example: details with Saldo 500 and 300 give Saldo
        /// 800. Saldo is reset to 0 first, while SaldoMeses adds onto its current value.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            _detalles = navigationData as DetalleCompra[];
            Saldo = 0;
            foreach (var detalle in _detalles) detalle.valido = false;

            foreach (var detalleCompra in _detalles)
            {
                Saldo += detalleCompra.Saldo;
                SaldoMeses += detalleCompra.SaldoMeses;
                Detalles.Add(detalleCompra);
            }

            ValidaAsesores = false;
            asesorValidado = false;
            Paso1 = true;
            TodosValidos = true;
            // Detalle is cleared here and set again from _detalles[indicePago] each time a payment
            // request is built.
            Detalle = null;
        }

        /// <summary>
        /// Each read of these command properties creates a new Command instance.
        /// </summary>
        public ICommand ComprarCommand =>
            new Command(async () => { await Comprar(); });

        public ICommand ContinuarCommand =>
            new Command(async () => { await navigationService.ProcessAction("login"); });

        public ICommand PagarCommand =>
            new Command(async () => { await ValidaInfoTDC(); });

        public ICommand MuestraDocumentosCommand =>
            new Command(async () => { await navigationService.ProcessAction("web", "https://www.membresias.example/legales/legales.html"); });

        /// <summary>
        /// RenuevaMembresia is filled from the first detail before any check, so it is set even
        /// when validation then stops the purchase. The terms must be accepted and a payment method
        /// chosen before anything is sent.
        /// </summary>
        private async Task Comprar()
        {
            RenuevaMembresia = new RenuevaMembresia
            {
                ID_MEMBRESIA = _detalles[0].MEMBRESIA.idMembresia.ToString(),
                IdProgramaVenta = _detalles[0].MEMBRESIA.idProgramaVenta,
                PRECIO = _detalles[0].PRECIO
            };

            if (AceptaTyC == false)
            {
                await dialogService.ShowAlertAsync("Acepte términos, condiciones y privacidad", "Atención", "OK");
                return;
            }

            if (PagoTarjeta == false && PagoEfectivo == false)
            {
                await dialogService.ShowAlertAsync("Debes de seleccionar un método de pago para continuar ",
                    "Atención", "OK");
                return;
            }

            // Both branches act the same way. A card payment selects a single payment and moves to
            // step 2 for card entry. A store payment sends the order at once, using the first
            // detail as payer.
            if (_detalles.Length == 1)
            {
                if (PagoTarjeta)
                {
                    PagoUnico = true;
                    Paso2 = true;
                }
                else
                {
                    indicePago = 0;
                    await PagoTienda();
                }
            }
            else
            {
                if (PagoTarjeta)
                {
                    PagoUnico = true;
                    Paso2 = true;
                }
                else
                {
                    indicePago = 0;
                    await PagoTienda();
                }
            }
        }

        /// <summary>
        /// Checks the card fields in order and stops with an alert at the first one that equals "".
        /// Any other text, including spaces, goes on to Openpay tokenization. One detail goes to
        /// RealizaRenovacion and several go to RealizaRenovacionMulti.
        /// </summary>
        private async Task ValidaInfoTDC()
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

            indicePago = 0;
            if (_detalles.Length == 1)
                await RealizaRenovacion();
            else
                await RealizaRenovacionMulti();
        }

        public ICommand ReciboCommand =>
            new Command(async () => { await Recibo(); });

        /// <summary>
        /// Sends a store-payment order. With several details, the request lists one MembresiaNew
        /// per entry of Detalles; with one, it lists only _detalles[indicePago]. The navigation
        /// back button is hidden through MessagingCenter while busy, and the finally block shows it
        /// again, including after the early returns.
        /// </summary>
        private async Task PagoTienda()
        {
            try
            {
                IsBusy = true;
                IsPago = true;
                MessagingCenter.Send("ComprarView", "CompraHideNavigationBackButton", IsBusy);

                RequestCylazaMembresia compraRequest;
                RemoteResponseDTO response;

                if (Detalles.Count > 1)
                {
                    // Comprar calls this method only when card payment is not selected, so passing
                    // PagoTarjeta here builds a store request with no card token.
                    compraRequest = await GetCompraMembresiaRequest(false, PagoTarjeta);
                    var list = new List<MembresiaNew>();
                    foreach (var detalle in Detalles)
                        list.Add(new MembresiaNew
                        {
                            IdProgramaVenta = detalle.Datos.IdProgramaVenta,
                            ID_MEMBRESIA = detalle.MEMBRESIA.idMembresia,
                            PRECIO = detalle.PRECIO
                        });

                    compraRequest.datosmembresia = list.ToArray();
                }
                else
                {
                    compraRequest = await GetCompraMembresiaRequest(true, PagoTarjeta);
                }

                if (compraRequest == null)
                {
                    IsBusy = false;
                    IsPago = false;
                    await dialogService.ShowAlertAsync(
                        "Ocurrió un error al procesar la información de pago. Inténtalo de nuevo más tarde.", "Atención",
                        "OK");
                    return;
                }

                response = await orquestadorService.CompraMembresiaCYLAZA(compraRequest);
                IsBusy = false;
                IsPago = false;
                MessagingCenter.Send("ComprarView", "CompraHideNavigationBackButton", IsBusy);
                // Only an error whose code differs from NO_ERROR stops here; a null Error is
                // treated as success.
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                    return;
                }

                // Datos is expected to be an OrquestadorResponse whose mensaje holds the
                // ResponseCylazaMembresia JSON.
                var compraResponse = (OrquestadorResponse) response.Datos;

                var responseMembresia = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseCylazaMembresia>(compraResponse.mensaje);
                // Every status must be in_progress. The first status that is not shows an alert
                // and returns, leaving the details already handled in their updated form.
                for (var i = 0; i < responseMembresia.EstatusCompras.Length; i++)
                {
                    if (responseMembresia.EstatusCompras[i].status == "in_progress")
                    {
                        // Responses are matched to details by comparing the returned membership
                        // text with NO_TARJETA, ignoring case and surrounding spaces. A null
                        // NO_TARJETA compares as empty. If nothing matches, detalle is null and
                        // the following lines throw into the catch, which tells the user.
                        var detalle = Detalles.FirstOrDefault(x => responseMembresia.EstatusCompras[i].membresia.ToUpper().Trim().Equals( (x.MEMBRESIA.NO_TARJETA??"").ToUpper().Trim() ));
                        // Removing and re-adding moves the detail to the end of Detalles and
                        // raises collection change events for its updated data.
                        Detalles.Remove(detalle);
                        detalle.Datos.MEMBRESIA = responseMembresia.EstatusCompras[i].membresia;
                        detalle.Datos.RECIBO_TIENDA = new ReciboTienda
                        {
                            status = responseMembresia.EstatusCompras[i].status,
                            order_id = responseMembresia.EstatusCompras[i].order_id,
                            Fecha_Vigencia = DateTime.Now.AddDays(5),
                            ReferenciaOpenPay = responseMembresia.EstatusCompras[i].ReferenciaOpenPay,
                            Pago = Convert.ToDouble(responseMembresia.EstatusCompras[i].Pago)
                        };
                        Detalles.Add(detalle);
                        // Each in-progress status overwrites the active step, so the last one
                        // processed decides between step 3 and step 2. An unknown estatusCompra
                        // text only shows an alert, and the loop continues.
                        if (responseMembresia.EstatusCompras[i].estatusCompra == "Membresia Adquirida")
                        {
                            Paso3 = true;
                        }
                        else if (responseMembresia.EstatusCompras[i].estatusCompra == "Membresia Incompleta")
                        {
                            Paso2 = true;
                        }
                        else
                        {
                            await dialogService.ShowAlertAsync($"Ocurrió un error inesperado.", "Error",
                                "OK");
                        }
                        
                    }
                    else
                    {
                        await dialogService.ShowAlertAsync($"No se pudo procesar la compra, inténtalo de nuevo más tarde.", "Atención", "OK");
                        return;
                    }
                }
                
                // Raises a property change for Detalles once the loop finishes, after all details
                // have been updated.
                RaisePropertyChanged(() => Detalles);
            }
            catch (Exception e)
            {
                appCenter.RegistroAppCenter(e);
                await dialogService.ShowAlertAsync(
                    "Ocurrió un error al renovar la membresía. Intenta de nuevo más tarde.", "Error", "OK");
            }
            finally
            {
                IsBusy = false;
                IsPago = false;
                MessagingCenter.Send("ComprarView", "CompraHideNavigationBackButton", IsBusy);
            }
        }

        /// <summary>
        /// Appends the current Detalle's store order_id to a fixed document-viewer address and
        /// opens it in the web view. It throws if Detalle or its RECIBO_TIENDA is null.
        /// </summary>
        private async Task Recibo()
        {
            var url = "http://drive.google.com/viewerng/viewer?url=" + Detalle.Datos.RECIBO_TIENDA.order_id;
            await navigationService.ProcessAction("web", url);
        }

        /// <summary>
        /// Single-detail card renewal. It grays the pay button and sets PagarRenovacion to false
        /// for the whole call, and the finally block restores both on every outcome. Success
        /// requires the first status's estatusCompra to contain Membresia Renovada. Detalles is
        /// then reduced to Detalle alone, and step 3 is shown.
        /// </summary>
        private async Task RealizaRenovacion()
        {
            try
            {
                var color = (Color) Application.Current.Resources["AppGrayColor"];
                ColorActiveButton = color.ToHex();
                PagarRenovacion = false;
                IsBusy = true;
                IsPago = true;
                MessagingCenter.Send("PagarRenovacion", "HideNavigationBackButton", IsBusy);

                var compraRequest = await GetCompraMembresiaRequest(true, PagoTarjeta);
                if (compraRequest == null)
                {
                    IsBusy = false;
                    IsPago = false;
                    await dialogService.ShowAlertAsync(
                        "Ocurrió un error al procesar la información de pago. Inténtalo de nuevo más tarde.", "Atención",
                        "OK");
                    return;
                }

                var response = await orquestadorService.CompraMembresiaCYLAZA(compraRequest);
                IsBusy = false;
                IsPago = false;
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                   
                    // A description containing 3005 is replaced by a fixed message; any other
                    // error shows the service's own description.
                    if (response.Error.Description.Contains("3005"))
                    {
                        await dialogService.ShowAlertAsync(
                            "3005: Su tarjeta rebasa el número de pagos en línea. Intente el cargo más tarde.",
                            "Atención", "OK");
                    }
                    else
                    {
                        await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                    }
                }
                else
                {
                    // Datos is cast to OrquestadorResponse, and its mensaje is parsed as the same
                    // ResponseCylazaMembresia JSON used by the store path.
                    var compraResponse = (OrquestadorResponse) response.Datos;
                    var responseMembresia =
                        Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseCylazaMembresia>(compraResponse.mensaje);
                    if (responseMembresia.EstatusCompras[0].estatusCompra.Contains("Membresia Renovada"))
                    {
                        Detalle.Datos.MEMBRESIA = responseMembresia.EstatusCompras[0].membresia;
                        Detalles.Clear();
                        Detalles.Add(Detalle);
                        Paso3 = true;
                    }
                    else
                    {
                        await dialogService.ShowAlertAsync($"Ocurrió un error inesperado al enviar el pago.", "Error",
                            "OK");
                    }
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                appCenter.RegistroAppCenter(e);
                await dialogService.ShowAlertAsync(
                    "Ocurrió un error al renovar la membresía. Intenta de nuevo más tarde.", "Error", "OK");
            }
            finally
            {
                IsBusy = false;
                MessagingCenter.Send("PagarRenovacion", "HideNavigationBackButton", IsBusy);
                var color = (Color) Application.Current.Resources["CreamBlueColor"];
                ColorActiveButton = color.ToHex();
                PagarRenovacion = true;
            }
        }

        /// <summary>
        /// Card renewal of every entry in Detalles in one request, with payer data from
        /// _detalles[indicePago] and the amount set to the total Saldo. Each returned membresia is
        /// written to the detail whose NO_TARJETA matches it. Step 3 is then set without checking
        /// estatusCompra.
        /// </summary>
        private async Task RealizaRenovacionMulti()
        {
            try
            {
                IsBusy = true;
                MessagingCenter.Send("PagarRenovacion", "HideNavigationBackButton", IsBusy);
                ColorActiveButton = ((Color) Application.Current.Resources["AppGrayColor"]).ToHex();
                PagarRenovacion = false;
                var compraRequest = await GetCompraMembresiaRequest(false, PagoTarjeta);
                if (compraRequest == null)
                {
                    IsBusy = false;
                    IsPago = false;
                    await dialogService.ShowAlertAsync(
                        "Ocurrió un error al procesar la información de pago. Inténtalo de nuevo más tarde.", "Atención",
                        "OK");
                    return;
                }

                var list = new List<MembresiaNew>();
                foreach (var detalle in Detalles)
                    list.Add(new MembresiaNew
                    {
                        IdProgramaVenta = detalle.Datos.IdProgramaVenta,
                        ID_MEMBRESIA = detalle.MEMBRESIA.idMembresia,
                        PRECIO = detalle.PRECIO
                    });

                compraRequest.datosmembresia = list.ToArray();
                var response = await orquestadorService.CompraMembresiaCYLAZA(compraRequest);
                IsBusy = false;
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    if (response.Error.Description.Contains("3005"))
                        await dialogService.ShowAlertAsync(
                            "3005: Rebasa el número de pagos en línea. Intente el cargo más tarde.",
                            "Atención", "OK");
                    else
                        await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                }
                else
                {
                    var compraResponse = (OrquestadorResponse) response.Datos;
                    var responseMembresia = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseCylazaMembresia>(compraResponse.mensaje);
                    for (var i = 0; i < responseMembresia.EstatusCompras.Length; i++)
                    {
                        // Uses the same matching as the store path. A status with no matching
                        // detail makes detalle null and throws into the catch, so step 3 is not
                        // reached.
                        var detalle = Detalles.FirstOrDefault(x => responseMembresia.EstatusCompras[i].membresia.ToUpper().Trim().Equals((x.MEMBRESIA.NO_TARJETA??"").ToUpper().Trim()));
                        Detalles.Remove(detalle);
                        detalle.Datos.MEMBRESIA = responseMembresia.EstatusCompras[i].membresia;
                        Detalles.Add(detalle);
                    }

                    Paso3 = true;
                }

                RaisePropertyChanged(() => Detalles);
            }
            catch (Exception e)
            {
                appCenter.RegistroAppCenter(e);
                await dialogService.ShowAlertAsync("Ocurrió un error inesperado al enviar el pago.",
                    "Error", "Cerrar");
                IsBusy = false;
            }
            finally
            {
                ColorActiveButton = ((Color) Application.Current.Resources["CreamBlueColor"]).ToHex();
                PagarRenovacion = true;
                // Sends the current IsBusy value, which is false after a response or after the
                // catch, so the back button is shown again.
                MessagingCenter.Send("PagarRenovacion", "HideNavigationBackButton", IsBusy);
            }
        }

        /// <summary>
        /// Sets Detalle to _detalles[indicePago] and uses it as the payer. For card payment, the
        /// card is tokenized first, and null is returned if that fails or throws; callers turn null
        /// into an alert. With singleMembership true, the request lists only that detail; otherwise
        /// the caller fills datosmembresia.
        /// </summary>
        public async Task<RequestCylazaMembresia> GetCompraMembresiaRequest(bool singleMembership, bool TDC)
        {
            Detalle = _detalles[indicePago];

            var compraMembresiaRequest = new RequestCylazaMembresia();
            try
            {
                if (TDC)
                {
                    var tokenResponse = await GetTokenCard();
                    if (tokenResponse == null)
                        return null;
                }
            }
            catch (Exception e)
            {
                appCenter.RegistroAppCenter(e);
                return null;
            }

            if (singleMembership)
            {
                compraMembresiaRequest.datosmembresia = new[]
                {
                    new MembresiaNew
                    {
                        IdProgramaVenta = Detalle.Datos.IdProgramaVenta,
                        ID_MEMBRESIA = Detalle.MEMBRESIA.idMembresia,
                        PRECIO = Detalle.PRECIO
                    }
                };
            }

            // A device session id is created for every request but sent only for card payments;
            // store payments send an empty string.
            var deviceSessionId = await CrossOpenpay.Current.CreateDeviceSessionId();
            // The phone is LADA and TELEFONO joined as text and then parsed. For example, "55" and
            // "12345678" become 5512345678. Non-digit text throws a FormatException to the caller.
            // msi is 0 for a single payment, 3 for installments, and 0 for any store payment.
            compraMembresiaRequest.openpayPago = new Parametros
            {
                name = Detalle.Datos.NOMBRE,
                last_name = Detalle.Datos.MATERNO,
                phone_number = long.Parse(Detalle.Datos.LADA + Detalle.Datos.TELEFONO),
                email = Detalle.Datos.CORREO,
                amount = (decimal) Saldo,
                deviceDataId = TDC?  deviceSessionId:"",
                TokenId = TDC? (await GetTokenCard()).Id:"",
                msi = TDC? (PagoUnico ? 0 : 3):0,
                description = "ventas app cylaza",
                produccion = App.OpenPayProduction,
                metodo = TDC ? "card" : "store"
            };
            // Every request from this screen is marked as a paid renewal and carries the app
            // identifier.
            compraMembresiaRequest.EsRenovacion = true;
            compraMembresiaRequest.EsCompraGratis = false;
            compraMembresiaRequest.idAplicacion = App.idAplicacion;
            return compraMembresiaRequest;
        }

        /// <summary>
        /// Tokenizes the entered card data with Openpay and sets IsBusy to true. On failure, the
        /// exception message is parsed as Openpay error JSON. An http_code of 3005 gets its own
        /// alert, any other code a generic invalid-card alert, and the method returns null. If the
        /// message is not valid JSON, deserialization throws out of this method instead.
        /// </summary>
        private async Task<Token> GetTokenCard()
        {
            var card = new Card
            {
                HolderName = HolderName,
                Number = Number,
                ExpirationMonth = ExpirationMonth,
                ExpirationYear = ExpirationYear,
                Cvv2 = Cvv2
            };
            IsBusy = true;
            try
            {
                return await CrossOpenpay.Current.CreateTokenFromCard(card);
            }
            catch (Exception ex)
            {
                var errorToken =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<ErroresOpenPay>(ex.Message);
                if (errorToken.http_code == 3005)
                    await dialogService.ShowAlertAsync(
                        "3005: Su tarjeta rebasa el número de pagos en línea. Intente el cargo más tarde.",
                        "Atención", "OK");
                else
                    await dialogService.ShowAlertAsync("Datos de la tarjeta inválidos", "Atención", "OK");
                appCenter.RegistroAppCenter(ex);
                IsBusy = false;
                return null;
            }
        }
    }
}

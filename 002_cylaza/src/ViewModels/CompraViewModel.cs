/*
 * Runs a membership purchase in three steps kept in _paso. InitializeAsync loads the DetalleCompra
 * rows and opens Paso1. Comprar checks terms and buyer data, then either shows the card form or
 * pays in store, and Paga sends one orquestador request that covers every row. A store answer
 * fills Recibo and stays on Paso2. A completed answer writes each membership number and email back
 * into its row and moves to Paso3. Datos and Saldo are computed from Detalles, so they must be
 * raised again whenever Detalles is filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using Openpay.Xamarin;
using Openpay.Xamarin.Abstractions;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Crypto;
using cylaza.Services.Orquestador;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Compra de membresías: datos del comprador y forma de pago (Paso1), tarjeta o referencia de
    /// pago en tienda (Paso2) y las membresías compradas (Paso3), con el formato F-448-14 de cada
    /// una y el acceso con la cuenta recién creada.
    /// </summary>
    public class CompraViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts empty so InitializeAsync can Add to it at once; after a completed purchase it is
        /// replaced as a whole.
        /// </summary>
        private ObservableCollection<DetalleCompra> _detalles = new ObservableCollection<DetalleCompra>();
        private RegistroError ac = new RegistroError();
        readonly IOrquestadorService orquestadorService = ContainerService.Resolve<IOrquestadorService>();
        readonly ICryptoService cryptoService = ContainerService.Resolve<ICryptoService>();
        /// <summary>
        /// Stays 0 until InitializeAsync runs, so no step flag is true before then; it changes only
        /// through Paso.
        /// </summary>
        private int _paso;
        /// <summary>
        /// Card payment is the default choice.
        /// </summary>
        private bool _pagoTarjeta = true;
        private ReciboTienda _recibo;

        public bool Paso1 => _paso == 1;
        public bool Paso2 => _paso == 2;
        public bool Paso3 => _paso == 3;

        /// <summary>
        /// Write-only: it raises all three step flags together so the views bound to them switch in
        /// one go; reads go through Paso1 to Paso3.
        /// </summary>
        private int Paso
        {
            set
            {
                _paso = value;
                RaisePropertyChanged(() => Paso1);
                RaisePropertyChanged(() => Paso2);
                RaisePropertyChanged(() => Paso3);
            }
        }

        /// <summary>
        /// Tarjeta o efectivo (en tienda): elegir uno quita el otro.
        /// </summary>
        public bool PagoTarjeta
        {
            get => _pagoTarjeta;
            set
            {
                _pagoTarjeta = value;
                RaisePropertyChanged(() => PagoTarjeta);
                RaisePropertyChanged(() => PagoEfectivo);
            }
        }

        /// <summary>
        /// It is only the negation of _pagoTarjeta, and its setter goes through PagoTarjeta so both
        /// notifications fire.
        /// </summary>
        public bool PagoEfectivo
        {
            get => !_pagoTarjeta;
            set => PagoTarjeta = !value;
        }

        /// <summary>
        /// The card fields stay raw strings: Pagar only checks they are not blank, and Paga passes
        /// them unchanged to CreateTokenFromCard.
        /// </summary>
        public bool AceptaTyC { get; set; }
        public string HolderName { get; set; } = "";
        public string Number { get; set; } = "";
        public string ExpirationMonth { get; set; } = "";
        public string ExpirationYear { get; set; } = "";
        public string Cvv2 { get; set; } = "";

        /// <summary>
        /// Datos del comprador: los del primer detalle, que valen para todas las membresías.
        /// </summary>
        public CompraMembresia Datos => Detalles.FirstOrDefault()?.Datos;

        /// <summary>
        /// Sum of every row's Saldo, for example 499.0 and 299.0 give 798.0; Paga charges it as a
        /// decimal amount.
        /// </summary>
        public double Saldo => Detalles.Sum(d => d.Saldo);

        /// <summary>
        /// Referencia e importe a pagar en tienda.
        /// </summary>
        public ReciboTienda Recibo
        {
            get => _recibo;
            set
            {
                _recibo = value;
                RaisePropertyChanged(() => Recibo);
            }
        }

        public ObservableCollection<DetalleCompra> Detalles
        {
            get => _detalles;
            set
            {
                _detalles = value;
                RaisePropertyChanged(() => Detalles);
            }
        }

        /// <summary>
        /// navigationData is the List of DetalleCompra sent by RegistroMembresiaViewModel.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            // Each row gets the app's orange background and white text as hex strings, and a
            // missing Datos becomes an empty CompraMembresia so bindings and Paga can write into
            // it.
            foreach (var detalle in (List<DetalleCompra>)navigationData)
            {
                detalle.BackgroundColor = ((Color)Application.Current.Resources["AppOrangeColor"]).ToHex();
                detalle.TextColor = Color.White.ToHex();
                detalle.Datos = detalle.Datos ?? new CompraMembresia();
                Detalles.Add(detalle);
            }
            // Datos and Saldo are computed properties, so their views refresh only when raised
            // here, after the rows are in.
            RaisePropertyChanged(() => Datos);
            RaisePropertyChanged(() => Saldo);
            Paso = 1;
        }

        /// <summary>
        /// Opens the legal documents through the navigation service's web action.
        /// </summary>
        public ICommand MuestraDocumentosCommand => new Command(async () => await navigationService.ProcessAction("web", "https://www.membresias.example/legales/legales.html"));

        public ICommand ComprarCommand => new Command(async () => await Comprar());

        /// <summary>
        /// Con los términos aceptados y los datos del comprador: con tarjeta pide la tarjeta
        /// (Paso2); en efectivo pide la referencia de pago en tienda.
        /// </summary>
        private async Task Comprar()
        {
            if (!AceptaTyC)
            {
                await dialogService.ShowAlertAsync("Acepte términos, condiciones y privacidad", "Atención", "OK");
                return;
            }
            // Only these five buyer fields are checked; MATERNO, LADA, SEXO and birth date are
            // not.
            if (new[] { Datos.NOMBRE, Datos.PATERNO, Datos.CORREO, Datos.PIN, Datos.TELEFONO }.Any(string.IsNullOrWhiteSpace))
            {
                await dialogService.ShowAlertAsync("Capture nombre, apellido paterno, correo, PIN y teléfono", "Atención", "OK");
                return;
            }
            // A card payment needs the card first, so it moves to Paso2; a store payment has no
            // card step and goes straight to Paga.
            if (PagoTarjeta)
                Paso = 2;
            else
                await Paga(false);
        }

        public ICommand PagarCommand => new Command(async () => await Pagar());

        private async Task Pagar()
        {
            // Only blank fields are caught here; the card's validity is left to tokenization.
            if (new[] { HolderName, Number, ExpirationMonth, ExpirationYear, Cvv2 }.Any(string.IsNullOrWhiteSpace))
            {
                await dialogService.ShowAlertAsync("Capture los datos de la tarjeta", "Atención", "OK");
                return;
            }
            await Paga(true);
        }

        /// <summary>
        /// Una sola compra para todas las membresías; con tarjeta, la tarjeta viaja solo como token.
        /// </summary>
        private async Task Paga(bool tarjeta)
        {
            try
            {
                // Every exit, including the early returns below, passes through finally, which
                // clears IsBusy.
                IsBusy = true;
                var token = "";
                if (tarjeta)
                {
                    try
                    {
                        // Only the token Id goes into the request; the card fields are used
                        // nowhere else.
                        token = (await CrossOpenpay.Current.CreateTokenFromCard(new Card { HolderName = HolderName, Number = Number, ExpirationMonth = ExpirationMonth, ExpirationYear = ExpirationYear, Cvv2 = Cvv2 })).Id;
                    }
                    catch (Exception ex)
                    {
                        ac.RegistroAppCenter(ex);
                        // The exception message is read as Openpay JSON: http_code 3005 gets its
                        // own text and any other code a generic invalid-card text. If the message
                        // is not that JSON, the deserialize throws and the outer catch shows the
                        // generic error.
                        await dialogService.ShowAlertAsync(JsonConvert.DeserializeObject<ErroresOpenPay>(ex.Message).http_code == 3005
                            ? "3005: Su tarjeta rebasa el número de pagos en línea. Intente el cargo más tarde." : "Datos de la tarjeta inválidos", "Atención", "OK");
                        return;
                    }
                }
                // phone_number joins LADA and TELEFONO before parsing, so "55" and "12345678" give
                // 5512345678; non-digits throw into the outer catch. A device session id and a
                // token are sent only for cards, and a store payment sends empty strings with
                // metodo "store". Each MembresiaNew repeats the buyer data from Datos and takes
                // only the promotion code, program ID and price from its own row; the PIN goes as
                // its MD5 hash.
                var request = new RequestCylazaMembresia
                {
                    openpayPago = new Parametros
                    {
                        name = Datos.NOMBRE,
                        last_name = Datos.PATERNO,
                        phone_number = long.Parse(Datos.LADA + Datos.TELEFONO),
                        email = Datos.CORREO,
                        amount = (decimal)Saldo,
                        deviceDataId = tarjeta ? await CrossOpenpay.Current.CreateDeviceSessionId() : "",
                        TokenId = token,
                        description = "ventas app cylaza",
                        produccion = App.OpenPayProduction,
                        metodo = tarjeta ? "card" : "store"
                    },
                    datosmembresia = Detalles.Select(d => new MembresiaNew
                    {
                        NOMBRE = Datos.NOMBRE, PATERNO = Datos.PATERNO, MATERNO = Datos.MATERNO, CORREO = Datos.CORREO,
                        LADA = Datos.LADA, TELEFONO = Datos.TELEFONO, SEXO = Datos.SEXO, FECHA_NACIMIENTO = Datos.FECHA_NACIMIENTO,
                        PIN = cryptoService.MD5(Datos.PIN), CODIGO_PROMOCION = d.Datos.CODIGO_PROMOCION, IdProgramaVenta = d.ID, PRECIO = d.PRECIO
                    }).ToArray(),
                    idAplicacion = App.idAplicacion
                };
                var response = await orquestadorService.CompraMembresiaCYLAZA(request);
                // A reported error stops on the current step, and a description containing 3005
                // gets the same text as a tokenization failure.
                if (response.Error != null && response.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.Description.Contains("3005")
                        ? "3005: Su tarjeta rebasa el número de pagos en línea. Intente el cargo más tarde." : response.Error.Description, "Atención", "OK");
                    return;
                }
                // The orquestador returns the result as a JSON string in mensaje, with
                // EstatusCompras matched to the rows by position.
                var estatus = JsonConvert.DeserializeObject<ResponseCylazaMembresia>(((OrquestadorResponse)response.Datos).mensaje).EstatusCompras;
                // The first entry decides the outcome. For "Membresia Incompleta" the receipt
                // takes status, order and reference from it and sums Pago over all entries ("499"
                // and "299" give 798). Its validity is five days from now, and the view stays on
                // Paso2 to show it.
                if (estatus[0].estatusCompra == "Membresia Incompleta")
                {
                    Recibo = new ReciboTienda { status = estatus[0].status, order_id = estatus[0].order_id, ReferenciaOpenPay = estatus[0].ReferenciaOpenPay, Pago = estatus.Sum(e => Convert.ToDouble(e.Pago)), Fecha_Vigencia = DateTime.Now.AddDays(5) };
                    Paso = 2;
                    return;
                }
                // Una membresía adquirida por cada detalle, en el mismo orden.
                for (var i = 0; i < Detalles.Count; i++)
                {
                    // Only MEMBRESIA and CORREO are replaced; the rest of each row's Datos keeps
                    // what was entered.
                    Detalles[i].Datos.MEMBRESIA = estatus[i].membresia;
                    Detalles[i].Datos.CORREO = estatus[i].correo;
                }
                // Setting a new collection through Detalles is what makes the list show the
                // numbers just written into the rows.
                Detalles = new ObservableCollection<DetalleCompra>(Detalles);
                Paso = 3;
            }
            catch (Exception e)
            {
                // Any other failure, including a failed parse, is logged and shown as a generic
                // error on the current step.
                ac.RegistroAppCenter(e);
                await dialogService.ShowAlertAsync("Ocurrió un error al procesar la compra. Inténtalo de nuevo más tarde.", "Atención", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The tapped row arrives as the command parameter.
        /// </summary>
        public ICommand DownloadFormatCommand => new Command<DetalleCompra>(async (detalle) => await DownloadFormat(detalle));

        private async Task DownloadFormat(DetalleCompra detalle)
        {
            try
            {
                // The row is marked as downloaded only if opening the format returns without
                // throwing.
                await navigationService.ProcessAction("web", "https://www.membresias.example/formatos/F-448-14.pdf");
                detalle.isDownloaded = true;
                // DetalleCompra raises no change events, so the row is put back to redraw it.
                var indice = Detalles.IndexOf(detalle);
                Detalles.RemoveAt(indice);
                Detalles.Insert(indice, detalle);
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
        }

        public ICommand ContinuarCommand => new Command(async () => await Continuar());

        /// <summary>
        /// LoginViewModel subscribes to QuickAccessLogin when the login page is created, so the
        /// message is sent after navigating there; only a completed purchase has an account yet.
        /// </summary>
        private async Task Continuar()
        {
            await navigationService.ProcessAction("login");
            // It uses the first row's CORREO, which Paga replaced with the server's value, and the
            // PIN as typed, not its hash.
            if (Paso3)
                MessagingCenter.Send(this, "QuickAccessLogin", new[] { Detalles[0].Datos.CORREO, Detalles[0].Datos.PIN });
        }
    }
}

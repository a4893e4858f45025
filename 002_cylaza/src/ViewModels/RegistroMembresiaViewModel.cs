using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    /// View model for the membership catalogue, promo-code redemption and shopping cart;
    /// ContenedorTarjeta items get this instance so they can call AgregaTarjeta and QuitaTarjeta.
    /// </summary>
    public class RegistroMembresiaViewModel : ViewModelBase
    {
        IStorageService storageService;
        IOrquestadorService orquestadorService;
        ICryptoService cryptoService;

        /// <summary>
        /// Codigo promocional
        /// </summary>
        private string _codigo;
        /// <summary>
        /// Tarjetas que soporta CYLAZA
        /// </summary>
        private List<ContenedorTarjeta> _tarjetas;

        /// <summary>
        /// Tarjetas en el carro de compras
        /// </summary>
        private ObservableCollection<ContenedorTarjeta> _carro;

        /// <summary>
        /// boleano cuando es verdadero, muestra la página modal del carro
        /// </summary>
        private bool _muestraCarro;
        /// <summary>
        /// cantidad de items en el carro de compras
        /// </summary>
        private string _items;

        /// <summary>
        /// total a pagar en el carro de compras
        /// </summary>
        private double _totalCarro;

        private RegistroError ac = new RegistroError();

        public RegistroMembresiaViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();
            Carro = new ObservableCollection<ContenedorTarjeta>();
            // An empty string keeps the item badge blank; sumarizaCarro keeps that rule for a
            // count of zero.
            Items = "";
        }

        /// <summary>
        /// Pantalla de compra: muestra el código promocional (la renovación no lo hace aquí)
        /// </summary>
        public bool isRegistroMembresia => true;

        /// <summary>
        /// Tarjetas CYLAZA
        /// </summary>
        public List<ContenedorTarjeta> Tarjetas
        {
            get { return _tarjetas; }
            set
            {
                _tarjetas = value;
                RaisePropertyChanged(() => Tarjetas);
            }
        }

        /// <summary>
        /// total a comprar en el carro
        /// </summary>
        public double TotalCarro
        {
            get { return _totalCarro; }
            set
            {
                _totalCarro = value;
                RaisePropertyChanged(() => TotalCarro);
            }
        }

        /// <summary>
        /// si verdadero muestra el modal del carro
        /// </summary>
        public bool MuestraCarro
        {
            get { return _muestraCarro; }
            set
            {
                _muestraCarro = value;
                RaisePropertyChanged(() => MuestraCarro);
            }
        }

        /// <summary>
        /// Tarjetas en el carro
        /// </summary>
        public ObservableCollection<ContenedorTarjeta> Carro
        {
            get { return _carro; }
            set
            {
                _carro = value;
                RaisePropertyChanged(() => Carro);
            }
        }

        /// <summary>
        /// Cantidad de items en el carro
        /// </summary>
        public String Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        ///
        /// Codigo promocional, IU
        ///
        public String Codigo
        {
            get { return _codigo; }
            set
            {
                _codigo = value;
                RaisePropertyChanged(() => Codigo);
            }
        }

        /// <summary>
        /// Comando que dispara la carga de las TÍtulares/Green Pass disponibles
        /// </summary>
        public ICommand CargaTarjetasCommand => new Command(async () => await CargaTarjetas());

        /// <summary>
        /// Método que carga las TÍtulares/Green Pass
        /// </summary>
        /// <returns></returns>
        private async Task CargaTarjetas()
        {
            try
            {
                IsBusy = true;
                RemoteResponseDTO remoteResponse = await orquestadorService.TiposMembresia();
                IsBusy = false;

                if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(remoteResponse.Error.Description, "Atención", "OK");
                    return;
                }

                // The service returns the card list as a JSON string inside mensaje, so it is
                // deserialized a second time here.
                Tarjeta[] tarjetas = JsonConvert.DeserializeObject<Tarjeta[]>(((OrquestadorResponse)remoteResponse.Datos).mensaje);
                // Sorts by price from highest to lowest; equal prices compare as 0, and Array.Sort
                // does not keep their original order.
                Array.Sort(tarjetas, (Tarjeta x, Tarjeta y) =>
                {
                    int result = 0;
                    if (y.PRECIO > x.PRECIO)
                    {
                        result = 1;
                    }
                    else if (y.PRECIO < x.PRECIO)
                    {
                        result = -1;
                    }

                    return result;
                });
                List<ContenedorTarjeta> listContenedorTarjeta = new List<ContenedorTarjeta>();
                foreach (var tarjeta in tarjetas)
                {
                    listContenedorTarjeta.Add(new ContenedorTarjeta(tarjeta, this));
                }
                Tarjetas = listContenedorTarjeta;
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
            }
        }

        /// <summary>
        /// Comando que registra y valida el código promocional
        /// </summary>
        public ICommand ValidarCommand => new Command(async () => await Validar());

        /// <summary>
        /// cuando el codigo es diferente de blanco, valida el código, es de uso UNO 
        /// si es valido: va a la página de compra de membresía
        /// </summary>
        /// <returns></returns>
        private async Task Validar()
        {
            try
            {
                if (!string.IsNullOrEmpty(Codigo))
                {
                    IsBusy = true;
                    RemoteResponseDTO remoteResponse = await orquestadorService.ValidaCodigo(Codigo);
                    IsBusy = false;

                    if (remoteResponse.Error != null && remoteResponse.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                    {
                        // The service reports code "300" in Description, for a code restricted to
                        // catalogue memberships; every other error shows the generic message.
                        if (remoteResponse.Error.Description == "300")
                        {
                            await dialogService.ShowAlertAsync("Este código solo puede ser usado en las membresías que muestra el catalogo.", "Atención", "OK");
                            return;
                        }
                        await dialogService.ShowAlertAsync("Código inválido", "Atención", "OK");
                        return;
                    }

                    List<DetalleCompra> listDetalle = JsonConvert.DeserializeObject<List<DetalleCompra>>(((OrquestadorResponse)remoteResponse.Datos).mensaje);

                    // Only the first detail carries the promo code; an empty list throws here and
                    // the exception is logged by the catch.
                    listDetalle[0].Datos = new CompraMembresia()
                    {
                        CODIGO_PROMOCION = Codigo
                    };

                    await navigationService.ProcessAction("compra", listDetalle);
                    return;
                }
                await dialogService.ShowAlertAsync("Debes ingresar un código válido", "Atención", "OK");
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                IsBusy = false;
            }

        }

        /// <summary>
        /// Dispara el evento que abre el carrito de compras
        /// </summary>
        public ICommand AbreCarroCommand => new Command(async () => await AbreCarro());

        /// <summary>
        /// Cuando se dispora, activa el boleano que muestra la página modal del carrito
        /// </summary>
        /// <returns></returns>
        private async Task AbreCarro()
        {
            MuestraCarro = true;
        }

        /// <summary>
        /// Dispara el evento que cierra el carrito de compras
        /// </summary>
        public ICommand CierraCarroCommand => new Command(async () => await CierraCarro());

        /// <summary>
        /// Cuando se dispora, cierra la página modal del carrito
        /// </summary>
        /// <returns></returns>
        private async Task CierraCarro()
        {
            MuestraCarro = false;
        }

        /// <summary>
        /// Comando que dispara el evento que compra las membresías csn el código promocioal validado
        /// </summary>
        public ICommand ComprarCommand => new Command(async () => await Comprar());

        /// <summary>
        /// Compra el o los membresías con el código promocional validado
        /// </summary>
        /// <returns></returns>
        private async Task Comprar()
        {
            try
            {
                // An empty cart does nothing and shows no message.
                if (Carro.Count > 0)
                {
                    List<DetalleCompra> list = new List<DetalleCompra>();
                    foreach (ContenedorTarjeta contenedorTarjeta in Carro)
                    {
                        // A card with quantity N adds N separate details, each with zero discount,
                        // so the checkout page gets one entry per unit.
                        for (int i = 0; i < contenedorTarjeta.Cantidad; i++)
                        {
                            DetalleCompra detalleCompra = new DetalleCompra();
                            detalleCompra.Datos = new CompraMembresia();
                            detalleCompra.Descuento = 0.0;
                            detalleCompra.ID = contenedorTarjeta.Tarjeta.ID;
                            detalleCompra.IMAGEN = contenedorTarjeta.Tarjeta.IMAGEN;
                            detalleCompra.NOMBRE = contenedorTarjeta.Tarjeta.NOMBRE;
                            detalleCompra.NV = contenedorTarjeta.Tarjeta.NV;
                            detalleCompra.PRECIO = contenedorTarjeta.Tarjeta.PRECIO;
                            detalleCompra.Producto = contenedorTarjeta.Tarjeta.Producto;
                            detalleCompra.TV = contenedorTarjeta.Tarjeta.TV;
                            detalleCompra.fecVigencia = contenedorTarjeta.Tarjeta.FecVigenciaPV;
                            list.Add(detalleCompra);
                        }
                    }
                    // The event text uses Carro.Count, which counts distinct cards, not the units.
                    AnalyticsEvents("registro_membresia", "Compra", $"se selecciono {Carro.Count} tarjeta(s) para compra, navegacion al DetalleDeCompra");
                    await navigationService.ProcessAction("compra", list);
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
            }
        }

        /// <summary>
        /// Totaliza e items y cantidades del carro
        /// </summary>
        public void sumarizaCarro()
        {
            // Totals the quantities and prices; two of a 100 card plus one of a 50 card give Items
            // "3" and TotalCarro 250.
            int items = 0;
            double total = 0;
            foreach (ContenedorTarjeta contenedorTarjeta in Carro)
            {
                items += contenedorTarjeta.Cantidad;
                total += contenedorTarjeta.Cantidad * contenedorTarjeta.Tarjeta.PRECIO;
            }
            Items = items > 0 ? items.ToString() : "";
            TotalCarro = total;
        }

        /// <summary>
        /// Agrega tarjeta al carro, cuando estas existen les sumo 1
        /// </summary>
        /// <param name="contenedorTarjetaAgregar"></param>
        /// <returns></returns>
        public async Task AgregaTarjeta(ContenedorTarjeta contenedorTarjetaAgregar)
        {
            bool existePreviamente = false;
            foreach (ContenedorTarjeta contenedorTarjeta in Carro)
            {
                if (contenedorTarjeta.Tarjeta.ID == contenedorTarjetaAgregar.Tarjeta.ID)
                {
                    // The quantity is taken from the argument plus one, not from the item already
                    // in the cart; the two are equal only when both are the same instance.
                    contenedorTarjeta.Cantidad = contenedorTarjetaAgregar.Cantidad + 1;
                    existePreviamente = true;
                    break;
                }
            }
            if (!existePreviamente)
            {
                // A new card starts from its current quantity plus one, normally 0 becoming 1.
                contenedorTarjetaAgregar.Cantidad = contenedorTarjetaAgregar.Cantidad + 1;
                Carro.Add(contenedorTarjetaAgregar);
            }
            sumarizaCarro();
            MuestraCarro = true;
        }

        /// <summary>
        /// Quita tarjeta del carro, si la cantidad es igual a 0, la elimina de la colección, si no áun tiene, solo le resto 1
        /// </summary>
        /// <param name="contenedorTarjetaAgregar"></param>
        /// <returns></returns>
        public async Task QuitaTarjeta(ContenedorTarjeta contenedorTarjetaQuitar)
        {
            // A quantity of zero or less is ignored, so repeated taps never go negative.
            if (contenedorTarjetaQuitar.Cantidad > 0)
            {
                contenedorTarjetaQuitar.Cantidad = contenedorTarjetaQuitar.Cantidad - 1;
                if (contenedorTarjetaQuitar.Cantidad == 0)
                {
                    // Remove matches the instance in the collection; a different instance with the
                    // same ID is not removed.
                    Carro.Remove(contenedorTarjetaQuitar);
                }
                sumarizaCarro();
            }
        }

        /// <summary>
        /// Assigns a new list holding the same items so that the property change fires and bindings
        /// refresh the card views.
        /// </summary>
        public void recarga()
        {
            if (Tarjetas != null)
            {
                List<ContenedorTarjeta> temp = new List<ContenedorTarjeta>();
                temp.AddRange(Tarjetas);
                Tarjetas = temp;
            }
        }

    }
}

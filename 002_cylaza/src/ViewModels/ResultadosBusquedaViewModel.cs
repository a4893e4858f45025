/*
 * Shows the branches found by a search, received as a BusquedaDTO at initialization. Each branch
 * is wrapped in a container that points back to this view model, so every list row can ask for its
 * own route. Header texts and one of three empty-result flags depend on the affiliation and on
 * whether the search was manual. Opening a row or its route button fetches fresh detail for that
 * branch from the orchestrator at the device's current position. A row opens the
 * "detalle_sucursal" action, or "invitadoB" for guests. A route opens an external maps app at the
 * branch coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.GeoLocator;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class ResultadosBusquedaViewModel : ViewModelBase
    {
        private string _textoBusqueda;
        private string _textoResultados;

        private IOrquestadorService orquestadorService;
        private IGeoLocatorService geoLocatorService;
        private IStorageService storageService;
        private List<DetalleSucursalContainer> _detalles;
        private Plugin.Geolocator.Abstractions.Position _posicionActual;
        /// <summary>
        /// Set only by InitializeAsync and dereferenced by MuestraRuta and MuestraDetalle, so those
        /// need initialization with a BusquedaDTO to have run first.
        /// </summary>
        BusquedaDTO busquedaDTO;

        /// <summary>
        /// NoResultados is raised for empty manual searches, NoResultadosTDC and NoResultadosTexto
        /// for empty non-manual ones depending on affiliation.
        /// </summary>
        private bool _noResultados;
        private bool _noResultadosTDC;
        private bool _noResultadosTexto;
        private bool _muestraAyuda;

        /// <summary>
        /// Logs every exception caught in this view model.
        /// </summary>
        RegistroError ac;

        public ResultadosBusquedaViewModel()
        {
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            geoLocatorService = ContainerService.Resolve<IGeoLocatorService>();
            storageService = ContainerService.Resolve<IStorageService>();

            TextoBusqueda = "";

            ac = new RegistroError();
        }

        public bool NoResultadosTexto
        {
            get
            {
                return _noResultadosTexto;
            }
            set
            {
                _noResultadosTexto = value;
                RaisePropertyChanged(() => NoResultadosTexto);
            }
        }

        public bool MuestraAyuda
        {
            get
            {
                return _muestraAyuda;
            }
            set
            {
                _muestraAyuda = value;
                RaisePropertyChanged(() => MuestraAyuda);
            }
        }

        public bool NoResultados
        {
            get
            {
                return _noResultados;
            }
            set {
                _noResultados = value;
                RaisePropertyChanged(() => NoResultados);
            }
        }
        public bool NoResultadosTDC
        {
            get
            {
                return _noResultadosTDC;
            }
            set
            {
                _noResultadosTDC = value;
                RaisePropertyChanged(() => NoResultadosTDC);
            }
        }

        /// <summary>
        /// Has no backing field, so the Detalles setter raises its change notification too.
        /// </summary>
        public bool TieneResultados
        {
            get
            {
                return Detalles != null && Detalles.Count > 0;
            }
        }

        public string TextoBusqueda
        {
            get
            {
                return _textoBusqueda;
            }
            set
            {
                _textoBusqueda = value;
                RaisePropertyChanged(() => TextoBusqueda);
            }
        }

        public string TextoResultados
        {
            get
            {
                return _textoResultados;
            }
            set
            {
                _textoResultados = value;
                RaisePropertyChanged(() => TextoResultados);
            }
        }

        public List<DetalleSucursalContainer> Detalles
        {
            get
            {
                return _detalles;
            }
            set
            {
                _detalles = value;
                RaisePropertyChanged(() => Detalles);
                RaisePropertyChanged(() => TieneResultados);
            }
        }

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // The as cast gives null for any other navigation data. The foreach then throws,
                // the catch logs the error, and Detalles stays unset.
                busquedaDTO = navigationData as BusquedaDTO;

                List<DetalleSucursalContainer> dscs = new List<DetalleSucursalContainer>();

                foreach (DetalleSucursal ds in busquedaDTO.Sucursales) {
                    // Passing this lets each row's MuestraRutaCommand call back into MuestraRuta.
                    dscs.Add(new DetalleSucursalContainer(ds, this));
                }
                Detalles = dscs;

                // Medical affiliation with zero results sets NoResultados for a manual search and
                // NoResultadosTexto otherwise. Any other affiliation uses NoResultadosTDC in place
                // of NoResultadosTexto.
                if (busquedaDTO.Afiliacion == Constants.Numbers.AFILIACION_MEDICA)
                {
                    TextoBusqueda = "BUSCADOR SALUD";
                    TextoResultados = "RESULTADOS ESPECIALIDAD";
                    if (Detalles.Count == 0)
                    {
                        if (busquedaDTO.BusquedaManual)
                        {
                            NoResultados = true;
                        }
                        else
                        {
                            NoResultadosTexto = true;
                        }
                    }
                }
                else
                {
                    TextoBusqueda = "BUSCADOR TDConsentido";
                    TextoResultados = "RESULTADOS TDConsentido";
                    if (Detalles.Count == 0)
                    {
                        if (busquedaDTO.BusquedaManual)
                        {
                            NoResultados = true;
                        }
                        else
                        {
                            NoResultadosTDC = true;
                        }
                    }
                }

                // Help is shown only when there are results. An empty list also overwrites the
                // TextoResultados set above.
                MuestraAyuda = true;

                if (Detalles.Count == 0) {
                    TextoResultados = "No se encontraron resultados";
                    MuestraAyuda = false;
                }

            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
            finally
            {
                // This method never sets IsBusy to true, but clears it on both success and
                // failure.
                IsBusy = false;
            }
        }

        public async Task MuestraRuta(DetalleSucursal detalleSucursal)
        {
            try
            {
                // The position is read before IsBusy is set, so no busy state shows while
                // locating.
                Plugin.Geolocator.Abstractions.Position posicionActual = await geoLocatorService.GetCurrentPosition();

                IsBusy = true;
                RemoteResponseDTO respuesta;
                // Manual searches use the advanced detail endpoint. Others use the SAR endpoint
                // with an extra 0 argument. Both request only this one branch id.
                if (busquedaDTO.BusquedaManual)
                {
                     respuesta = await orquestadorService.DetalleAvanzadoSucursales(new int[] { detalleSucursal.ID_SUCURSAL }, posicionActual.Latitude, posicionActual.Longitude);
                }
                else
                {
                    respuesta = await orquestadorService.DetalleSucursalesSAR(new int[] { detalleSucursal.ID_SUCURSAL }, posicionActual.Latitude, posicionActual.Longitude, 0);

                }

                IsBusy = false;


                // A null Error counts as success. Only a code other than NO_ERROR shows its
                // description and stops.
                if (respuesta.Error != null && respuesta.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(respuesta.Error.Description, "Atención", "Aceptar");
                    return;
                }

                // With no Datos the method ends without showing anything.
                if (respuesta.Datos != null)
                {
                    // Datos is cast to OrquestadorResponse, whose mensaje is parsed as a JSON
                    // array of branches. A failed cast or parse falls into the catch.
                    var data = JsonConvert.DeserializeObject<DetalleSucursal[]>(((OrquestadorResponse)respuesta.Datos).mensaje);

                    if (data.Length < 1)
                    {
                        await dialogService.ShowAlertAsync("Ocurrió un error al cargar la información, intenta de nuevo más tarde.", "Atención", "Aceptar");
                        return;
                    }

                    // Only the first returned branch is used. Its DIRECCION[0] below throws into
                    // the catch if the address array is empty.
                    DetalleSucursal detalle = data[0];

                    // Ruta
                    string[] actionOptions = new string[2] { "Google Maps", "Waze" };
                    // On iOS, Apple Maps is added as the first option.
                    if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.iOS)
                    {
                        actionOptions = new string[3] { "Apple Maps", "Google Maps", "Waze" };
                    }

                    // Cancelling returns text that matches none of the three options below, so
                    // nothing opens.
                    string action = await dialogService.ShowActionSheetAsync("Abrir con", "Cancelar", actionOptions);

                    if (action == "Google Maps")
                    {
                        // EJEY goes first and EJEX second in the destination pair. The invariant
                        // culture keeps '.' as the decimal mark whatever the device locale, so the
                        // comma (%2C) between the two numbers stays unambiguous.
                        await Launcher.OpenAsync(new Uri("https://www.google.com/maps/dir/?api=1&destination=" + detalle.DIRECCION[0].EJEY.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%2C" + detalle.DIRECCION[0].EJEX.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&travelmode=driving"));
                    }

                    if (action == "Waze")
                    {
                        await Launcher.OpenAsync(new Uri("https://www.waze.com/ul?ll=" + detalle.DIRECCION[0].EJEY.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%2C" + detalle.DIRECCION[0].EJEX.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&navigate=yes&zoom=17"));
                    }

                    if (action == "Apple Maps")
                    {
                        await Launcher.OpenAsync(new Uri("http://maps.apple.com/?&daddr=" + detalle.DIRECCION[0].EJEY.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + detalle.DIRECCION[0].EJEX.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    }
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                // Any failure from locating, fetching, parsing or launching ends here with a
                // logged error and a generic alert.
                await dialogService.ShowAlertAsync("Ocurrió un error al cargar la información. Intenta de nuevo más tarde.", "Atención", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// A new Command is built each time the property is read, and it receives the tapped row's
        /// container.
        /// </summary>
        public ICommand MuestraDetalleCommand => new Command<DetalleSucursalContainer>(async (DetalleSucursalContainer dsc) => await MuestraDetalle(dsc));

        private async Task MuestraDetalle(DetalleSucursalContainer dsc)
        {
            try
            {
                // Guest memberships skip the lookup and go straight to the guest action.
                if (!storageService.MembresiaActual().Invitado)
                {
                    Plugin.Geolocator.Abstractions.Position posicionActual = await geoLocatorService.GetCurrentPosition();

                    IsBusy = true;
                    RemoteResponseDTO respuesta;

                    if (busquedaDTO.BusquedaManual)
                    {
                        respuesta = await orquestadorService.DetalleAvanzadoSucursales(new int[] { dsc.Detalle.ID_SUCURSAL }, posicionActual.Latitude, posicionActual.Longitude);
                    }
                    else
                    {
                        respuesta = await orquestadorService.DetalleSucursalesSAR(new int[] { dsc.Detalle.ID_SUCURSAL }, posicionActual.Latitude, posicionActual.Longitude, 0);
                    }

                    IsBusy = false;


                    if (respuesta.Error != null && respuesta.Error.No != ErrorCode.NO_ERROR)
                    {
                        await dialogService.ShowAlertAsync(respuesta.Error.Description, "Atención", "Aceptar");
                    }
                    else
                    {
                        // A failure casting Datos or deserializing mensaje lands in the catch
                        // below, which logs it and shows a generic alert.
                        var data = JsonConvert.DeserializeObject<DetalleSucursal[]>(((OrquestadorResponse)respuesta.Datos).mensaje);
                        if (data.Length > 0)
                        {
                            DetalleSucursal detalleSucursal = data[0];
                            // The search's affiliation is stamped on the fetched branch before it
                            // is handed to the detail action.
                            detalleSucursal.Afiliacion = busquedaDTO.Afiliacion;
                            await navigationService.ProcessAction("detalle_sucursal", detalleSucursal);
                        }
                        else
                        {
                            await dialogService.ShowAlertAsync("No se encontro detalle", "Atención", "Aceptar");
                        }
                    }
                }
                else
                {
                    await navigationService.ProcessAction("invitadoB");

                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Ocurrió un error al cargar el detalle de la sucursal. Intenta de nuevo más tarde.", "Atención", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ICommand BusquedaCommand => new Command(async () => await Busqueda());

        private async Task Busqueda()
        {
            // Returns to the previous page, which is where the search was made.
            await navigationService.PopPage();
        }

        public ICommand LlamaCommand => new Command(async () => await Llama());

        private async Task Llama()
        {
            // Dials a fixed phone number through the platform launcher.
            await Launcher.OpenAsync(new Uri("tel:5550000001"));
        }

        public ICommand CierraAyudaCommand => new Command(CierraAyuda);

        private void CierraAyuda()
        {
            MuestraAyuda = false;
        }
    }

    /// <summary>
    /// Pairs one branch with its owning view model, so a list row bound to it can run route
    /// requests without reaching the page's binding context.
    /// </summary>
    public class DetalleSucursalContainer
    {
        public DetalleSucursal Detalle { get; set; }
        public ResultadosBusquedaViewModel ViewModel { get; set; }

        public DetalleSucursalContainer(DetalleSucursal detalle, ResultadosBusquedaViewModel viewModel)
        {
            Detalle = detalle;
            ViewModel = viewModel;
        }

        public ICommand MuestraRutaCommand => new Command(async () => await MuestraRuta());

        private async Task MuestraRuta()
        {
            await ViewModel.MuestraRuta(Detalle);
        }
    }
}

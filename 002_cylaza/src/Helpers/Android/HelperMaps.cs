/*
 * Drives a provider map. CargaMapas resolves the storage, location and remote services, checks the
 * location permission, centres the map on the device and calls obtenCercanas. That method fetches
 * nearby branches as JSON into sucursales and has cargaInfo rebuild the pins. A route request on a
 * pin raises Ruta into PreguntaRuta, which loads that branch's detail and navigates to its page,
 * while RecargaMapa changes the health and TDC filters and searches again. CargaMapas must run
 * first, since the other methods use the services it resolves.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Newtonsoft.Json;

using LorvoNo.ViewModels.Base;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.Constants;

using cylaza.Model;
using cylaza.Mapa;
using cylaza.Services.GeoLocator;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;

using Plugin.Geolocator;


namespace cylaza.Helpers.Android
{
    public class HelperMaps : ViewModelBase
    {
        /// <summary>
        /// Each catch block in this class passes its exception here first.
        /// </summary>
        private cylaza.Services.AppCenter.RegistroError ac = new cylaza.Services.AppCenter.RegistroError();

        private IStorageService storageService;
        /// <summary>
        /// Last branch list returned by obtenCercanas; cargaInfo turns each entry into one pin.
        /// </summary>
        private Sucursal[] sucursales;

        public CustomMap _mapa;
        /// <summary>
        /// When true, cargaInfo gives every pin the icon "99" in place of the provider type.
        /// </summary>
        private bool _tipoTDC = false;

        public DetalleSucursal _sucursalActual = null;
        /// <summary>
        /// True by default: the branch search then sends VALTDC_MEDICA and PreguntaRuta sets
        /// AFILIACION_MEDICA; false sends 0 and sets AFILIACION_TDC.
        /// </summary>
        private bool _tipoSalud = true;

        public IGeoLocatorService geoLocatorService;
        public IOrquestadorService orquestadorService;

        public string origen;

        public bool TipoSalud
        {
            get { return _tipoSalud; }
            set
            {
                _tipoSalud = value;
                RaisePropertyChanged(() => TipoSalud);
            }
        }

        public CustomMap Mapa
        {
            get
            {
                return _mapa;
            }
            set
            {
                _mapa = value;
                RaisePropertyChanged(() => Mapa);
            }
        }

        public DetalleSucursal SucursalActual
        {
            get
            {
                return this._sucursalActual;
            }
            set
            {
                _sucursalActual = value;
                RaisePropertyChanged(() => SucursalActual);
            }
        }

        public bool TipoTDC
        {
            get
            {
                return this._tipoTDC;
            }
            set
            {
                _tipoTDC = value;
                RaisePropertyChanged(() => TipoTDC);
            }
        }

        #region Inicia Mapa

        public async Task CargaMapas(CustomMap customMap)
        {
            try
            {
                // SE CARGAN LOS SERVICIOS
                storageService = ContainerService.Resolve<IStorageService>();
                geoLocatorService = ContainerService.Resolve<IGeoLocatorService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();

                // SE VALIDA EL PERMISO DE UBICACION
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("LocationGranted"))
                {
                    // The prompt appears only when the "LocationGranted" entry exists and is null
                    // or false; with no entry the code goes straight on to read the position.
                    if (Xamarin.Forms.Application.Current.Properties["LocationGranted"] == null || !(bool)Xamarin.Forms.Application.Current.Properties["LocationGranted"])
                    {
                        if (!await geoLocatorService.PromptForLocationRequest())
                        {
                            // If permission is refused, guests go to the guest page and members to
                            // the membership page, and no map is loaded.
                            if (storageService.MembresiaActual().Invitado)
                                await navigationService.ProcessAction(Constants.Strings.ACTION_PRESENTA_INVITADO);
                            else
                                await navigationService.ProcessAction(Constants.Strings.ACTION_PRESENTA_MEMBRESIA);

                            return;
                        }
                    }
                }

                // The Ruta handler is attached only when no map was set before, so repeated calls
                // do not stack handlers; a later call with a different map replaces Mapa without
                // subscribing it.
                bool nuevo = (Mapa == null);
                Mapa = customMap;
                if (nuevo)
                {
                    customMap.Ruta += PreguntaRuta;
                }
                // SE OBTIENE LA UBICACION ACTUAL
                Plugin.Geolocator.Abstractions.Position currentPosition = await this.geoLocatorService.GetCurrentPosition();
                // A null position is treated as GPS being off: accepting opens the device's GPS
                // settings and stops here, while declining leads to the same pages as a refused
                // permission.
                if (currentPosition == null)
                {
                    bool activarGPS =
                    await dialogService.ShowConfirmAsync(
                        "CYLAZA necesita acceder a tu ubicación para poder mostrar los resultados. ¿Deseas activar el GPS?",
                        "Atención",
                        "Aceptar",
                        "Cancelar");

                    if (activarGPS)
                    {
                        // OPCION PARA ABRIR CONFIGURACIÓN GPS
                        DependencyService.Get<cylaza.Services.Settings.ISettingsService>()
                        .OpenGPSSettings();
                        return;
                    }

                    if (storageService.MembresiaActual().Invitado)
                        await navigationService.ProcessAction(Constants.Strings.ACTION_PRESENTA_INVITADO);
                    else
                        await navigationService.ProcessAction(Constants.Strings.ACTION_PRESENTA_MEMBRESIA);

                    return;
                }
                this.Mapa.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(currentPosition.Latitude, currentPosition.Longitude), Distance.FromKilometers(1)));

                await obtenCercanas("0", currentPosition);
            }
            catch (Exception ex)
            {
                // Any failure while loading, including service resolution, is logged and shown
                // with its message, and the map is left without new pins.
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Error: " + ex.Message,
                                       "Atención",
                                       "Aceptar");
                return;
            }

        }
        #endregion

        #region Obtiene Sucursales cercanas
        public async Task obtenCercanas(string opt, Plugin.Geolocator.Abstractions.Position currentPosition)
        {
            try
            {
                IsBusy = true;
                // Searches around the given position for the current membership, with TipoSalud
                // choosing VALTDC_MEDICA or 0 as the filter; IsBusy is on only for the call.
                RemoteResponseDTO response = await orquestadorService.BuscaProveedores ( 0, 0, 0, 0, currentPosition.Latitude, currentPosition.Longitude, storageService.MembresiaActual().idMembresia, TipoSalud ? Constants.Numbers.VALTDC_MEDICA : 0);
                IsBusy = false;
                // A response fails only when it carries an error whose number is not NO_ERROR; a
                // null Error goes on to read the data.
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.Description,
                                           "Atención",
                                           "Aceptar");
                    return;
                }

                var respuesta = (OrquestadorResponse)response.Datos;

                // Datos is cast to OrquestadorResponse, whose mensaje is read as a JSON array of
                // branches; a failed cast or bad JSON lands in the catch.
                sucursales = JsonConvert.DeserializeObject<Sucursal[]>(respuesta.mensaje);

                /**** Carga sucursales al mapa **/
                cargaInfo ();
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                // Cleared here too, because an exception during the call skips the reset above.
                IsBusy = false;
                await dialogService.ShowAlertAsync("Error: " + ex.Message,
                    "Atención",
                    "Aceptar");
                return;
            }
        }
        #endregion

        #region Evento pregunta ruta - RUTAS
        /// <summary>
        /// Declared async void to serve the map's Ruta event; every exception is caught inside, so
        /// none escapes the handler.
        /// </summary>
        public async void PreguntaRuta(object sender, MapRutaEventArgs e)
        {
            try
            {
                if (this.storageService.MembresiaActual().Invitado)
                {
                    await navigationService.ProcessAction(Constants.Strings.ACTION_PRESENTA_INVITADO);
                    return;
                }
                // SE OBTIENE LA UBICACION ACTUAL
                Plugin.Geolocator.Abstractions.Position currentPosition = await this.geoLocatorService.GetCurrentPosition();

                Sucursal suc = e.customPin.Sucursal;

                IsBusy = true;
                // Asks for the detail of the one tapped branch at the device position; the first
                // element is used, so an empty array ends in the catch alert.
                RemoteResponseDTO response = await orquestadorService.DetalleSucursales(new int[] { suc.ID_SUCURSAL }, currentPosition.Latitude, currentPosition.Longitude);
                IsBusy = false;
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.Description,
                                           "Atención",
                                           "Aceptar");
                    return;
                }

                var respuesta = (OrquestadorResponse)response.Datos;

                var detalles = JsonConvert.DeserializeObject<DetalleSucursal[]>(respuesta.mensaje);

                SucursalActual = detalles[0];

                SucursalActual.origen = e.origen;
                // Before being handed to the detail page, the detail gets the route's origin and
                // an affiliation chosen by TipoSalud.
                SucursalActual.Afiliacion = TipoSalud ? Constants.Numbers.AFILIACION_MEDICA : Constants.Numbers.AFILIACION_TDC;

                await navigationService.ProcessAction(Constants.Strings.ACTION_PRESENTA_DETALLE_SUCURSAL, SucursalActual);

                origen = e.origen;
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Error: " + ex.Message,
                                       "Atención",
                                       "Aceptar");
                return;
            }

        }

        #endregion

        #region Carga info marker
        public void cargaInfo()
        {
            try
            {
                Sucursal sucursal;
                // Pins and CustomPins are cleared and refilled with the same pin objects, so the
                // two lists stay parallel; CustomPins is created first if missing.
                Mapa.Pins.Clear();
                if (Mapa.CustomPins == null)
                {
                    Mapa.CustomPins = new List<CustomPin>();
                }
                Mapa.CustomPins.Clear();

                for (int item = 0; item < sucursales.Length; item++)
                {
                    sucursal = sucursales[item];
                    var position = new Position(sucursal.Lat, sucursal.Lon);
                    string id = sucursal.ID_SUCURSAL.ToString();
                    string icon = sucursal.TipoProveedor.ToString();

                    if (TipoTDC == true)
                    {
                        icon = "99";
                    }
                    // The label falls back to the branch id when the name is null or empty;
                    // Address and Info stay empty.
                    var pin = new CustomPin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = sucursal.nombre_sucursal != null && sucursal.nombre_sucursal != "" ? sucursal.nombre_sucursal : id,
                        Address = "",
                        Info = "",
                        Icon = icon,
                        Sucursal = sucursal
                    };
                    Mapa.Pins.Add(pin);
                    Mapa.CustomPins.Add(pin);

                }
            }
            catch (Exception ex)
            {
                // Failures here, such as a null list from JSON "null", are only logged, with no
                // alert, and keep the pins added so far.
                ac.RegistroAppCenter(ex);
            }
        }
        #endregion

        #region refresca mapa
        public async Task RecargaMapa(bool tipoSalud, bool tipoTDC)
        {

            // Both filters are set before the reload so the new search and the icons use them;
            // nothing is fetched until a map has been set.
            TipoSalud = tipoSalud;
            TipoTDC = tipoTDC;
            if (Mapa != null)
            {
                // SE OBTIENE LA UBICACION ACTUAL
                Plugin.Geolocator.Abstractions.Position currentPosition = await this.geoLocatorService.GetCurrentPosition();
                await obtenCercanas("0", currentPosition);
            }

        }
        #endregion

    }
}

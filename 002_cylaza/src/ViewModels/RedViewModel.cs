/*
 * Backs the branch-network map screen. CargaMapaCommand receives the CustomMap from the view and
 * hands it to a HelperMaps instance to load. The same helper reloads the map whenever the search
 * type changes, using the TipoSalud and TipoTDC flags, which are always set as a pair and start on
 * TipoSalud. The type picker is shown and hidden through MuestraTipo and the branch detail panel
 * through MuestraDetalle. The route option reuses DetalleSucursalViewModel for the branch in
 * SucursalActual.
 */
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using cylaza.Constants;
using cylaza.Helpers.Android;
using cylaza.Mapa;
using cylaza.Model;
using cylaza.Services.GeoLocator;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class RedViewModel : ViewModelBase
    {
        
        public IStorageService storageService;
        public IOrquestadorService orquestadorService;
        public IGeoLocatorService geoLocatorService;

        public Sucursal[] sucursales;

        public DetalleSucursal _sucursalActual;
        private bool _muestraDetalle;
        public CustomMap _mapa;
        public string origen;

        /// <summary>
        /// One helper instance serves both CargaMapa and Recarga, so reloads go to the helper that
        /// was given the map in CargaMapa.
        /// </summary>
        private HelperMaps _viewMaps = new HelperMaps();
        private cylaza.Services.AppCenter.RegistroError ac = new cylaza.Services.AppCenter.RegistroError();

        private bool _tipoSalud;
        private bool _tipoTDC;
        private bool _muestraTipo;

        public RedViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            geoLocatorService = ContainerService.Resolve<IGeoLocatorService>();

            // Detail panel starts hidden; Close hides it again.
            MuestraDetalle = false;

            // The health type is the default search filter; exactly one of the two flags is true.
            TipoSalud = true;
            TipoTDC = false;

        }


        public bool TipoSalud
        {
            set
            {
                _tipoSalud = value;
                RaisePropertyChanged(() => TipoSalud);
            }
            get
            {
                return _tipoSalud;
            }
        }

        public bool TipoTDC
        {
            set
            {
                _tipoTDC = value;
                RaisePropertyChanged(() => TipoTDC);
            }
            get
            {
                return _tipoTDC;
            }
        }

        public bool MuestraDetalle
        {
            set
            {
                _muestraDetalle = value;
                RaisePropertyChanged(() => MuestraDetalle);
            }
            get
            {
                return _muestraDetalle;
            }
        }

        public bool MuestraTipo
        {
            set
            {
                _muestraTipo = value;
                RaisePropertyChanged(() => MuestraTipo);
            }
            get
            {
                return _muestraTipo;
            }
        }

        public DetalleSucursal SucursalActual
        {
            set
            {
                _sucursalActual = value;
                RaisePropertyChanged(() => SucursalActual);
            }
            get
            {
                return _sucursalActual;
            }
        }

        public CustomMap Mapa
        {
            set
            {
                _mapa = value;
                RaisePropertyChanged(() => Mapa);
            }
            get
            {
                return _mapa;
            }
        }



        public ICommand RecargaCommand
        {
            get
            {
                return new Command(async () => { await Recarga(); });
            }
        }

        private async Task Recarga()
        {

        // Passes both flags; MuestraTipoBusqueda sets exactly one of them to true before calling
        // this.
        await _viewMaps.RecargaMapa(TipoSalud, TipoTDC);
        }


        public ICommand MuestraVentanaTipoCommand
        {
            get
            {
                return new Command(async () => { await MuestraVentanaTipo(); });
            }
        }

        private async Task MuestraVentanaTipo()
        {
            // Each tap flips the type picker; choosing a type in MuestraTipoBusqueda closes it.
            MuestraTipo = !MuestraTipo;
        }

        public ICommand MuestraTipoBusquedaCommand
        {
            get
            {
                return new Command<string>(async (tipo) => { await MuestraTipoBusqueda(tipo); });
            }
        }

        private async Task MuestraTipoBusqueda(string tipo)
        {
            // Parameter "1" selects the health type; any other value, including null, selects the
            // TDC type.
            if (tipo == "1")
            {
                TipoSalud = true;
                TipoTDC = false;
            }
            else
            {
                TipoSalud = false;
                TipoTDC = true;
            }

            // Closes the picker, then reloads the map with the new filter.
            MuestraTipo = false;

            await Recarga();
        }


        public ICommand CargaMapaCommand
        {
            get
            {
                return new Command<object>(async (map) => { await CargaMapa(map); });
            }
        }

        private async Task CargaMapa(object map)
        {
            try
            {
                // A null map shows the NO_SERVICE_GOOGLE message and sends the user to the
                // membresia action instead of loading.
                if (map != null)
                {
                    // The map comes from the view as the command parameter and is kept in Mapa
                    // before the helper loads it.
                    Mapa = (CustomMap)map;

                    await _viewMaps.CargaMapas(Mapa);

                }
                else
                {
                    await dialogService.ShowConfirmAsync(Strings.NO_SERVICE_GOOGLE, "Atención", "Ok", null);
                    await navigationService.ProcessAction("membresia");
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                // Failures while loading are logged and shown to the user with the exception's own
                // message.
                await dialogService.ShowAlertAsync("Error: " + ex.Message, "Atención", "OK");
            }
        }

        public ICommand MuestraRutaCommand => new Command(async () => await MuestraRuta());

        // La misma elección de ruta (Google Maps, Waze, Apple Maps) que el detalle de la sucursal.
        private async Task MuestraRuta()
        {
            try
            {
                // A temporary DetalleSucursalViewModel is built with the current branch only so
                // that its MuestraRuta can be reused.
                await new DetalleSucursalViewModel { SucursalActual = SucursalActual }.MuestraRuta();
            }
            catch (Exception ex)
            {
                // Errors are only logged here; unlike CargaMapa, the user sees no alert.
                ac.RegistroAppCenter(ex);
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new Command(async () => { await Close(); });
            }
        }

        private async Task Close()
        {
            // Hides the branch detail panel; the branch in SucursalActual is left as it is.
            MuestraDetalle = false;
        }
    }
}

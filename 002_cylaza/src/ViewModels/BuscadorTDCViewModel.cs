/*
 * Drives the search screen for providers of affiliation AFILIACION_TDC near the device's current
 * position, filtered either by state, municipality and speciality pickers or by free text. The
 * three catalogs form a cascade. Choosing a state rebuilds the municipality list from that state
 * and resets specialities, and choosing a real municipality loads its specialities from the
 * orchestrator service. Every list starts with a placeholder entry of ID 0. States come from
 * storage when present, and CargaCatalogosCommand fetches and stores them otherwise. Both searches
 * mark each result as TDC and navigate to the results page with a BusquedaDTO.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.GeoLocator;
using cylaza.Services.Orquestador;
using cylaza.Services.Settings;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class BuscadorTDCViewModel : ViewModelBase
    {
        private IStorageService storageService;
        private IOrquestadorService orquestadorService;
        private IGeoLocatorService geoLocatorService;

        private List<Estado> _estados;
        private List<Municipio> _municipios;
        private Estado _estado;
        private Municipio _municipio;
        private List<Especialidad> _especialidades;
        private Especialidad _especialidad;

        /// <summary>
        /// Placeholder entries with ID 0 that head each list and stand in for a null selection;
        /// when selected, their IDs are sent to the searches unchanged.
        /// </summary>
        private Estado estadoTodos = new Estado { ID_ESTADO = 0, ESTADO = "Todos"};
        private Municipio municipioTodos = new Municipio { ID_MUNICIPIO = 0, MUNICIPIO = "Todos" };
        private Especialidad especialidadTodas = new Especialidad { ID_ESPECIALIDAD = 0, ESPECIALIDAD = "Todas" };

        private string _textoBuscar;

        /// <summary>
        /// Receives caught exceptions through RegistroAppCenter; every catch block here logs
        /// through it before any alert.
        /// </summary>
        private RegistroError ac = new RegistroError();

        public BuscadorTDCViewModel() : base()
        {
            // Any failure while resolving services or reading storage is only logged, so the view
            // model can be left with null services or lists.
            try
            {
                storageService = ContainerService.Resolve<IStorageService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();
                geoLocatorService = ContainerService.Resolve<IGeoLocatorService>();

                TextoBuscar = "";

                // A stored list replaces the single placeholder, and the Estados setter selects
                // its first entry.
                if (storageService.Estados().Count > 0)
                {
                    Estados = storageService.Estados();
                }
                else { 
                    Estados = new List<Estado>() { estadoTodos};
                }

                // Municipalities and specialities start with only their placeholder, since no real
                // state is selected yet.
                Municipios = new List<Municipio>() { municipioTodos };

                Especialidades = new List<Especialidad>() { especialidadTodas };
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        public Estado Estado
        {
            get
            {
                return _estado;
            }

            set
            {
                // A null from the picker falls back to the placeholder, so _estado is never null
                // after this setter.
                if (value != null)
                {
                    _estado = value;
                }
                else{
                    _estado = estadoTodos;
                }

                RaisePropertyChanged(() => Estado);

                
                //Municipios

                List<Municipio> varMunicipios = new List<Municipio>();

                varMunicipios.Add(municipioTodos);

                if (_estado.ID_ESTADO != 0)
                {
                    varMunicipios.AddRange(_estado.Municipios);
                }

                // Backing fields are written directly instead of through the Municipios and
                // Especialidades setters, and the four notifications are raised together at the
                // end.
                _municipios = varMunicipios;
                _municipio = municipioTodos;

                //Especialidades

                var varEspecialidades = new List<Especialidad>();

                // Specialities always reset to the placeholder alone on a state change; they load
                // again only once a municipality with an ID above 0 is chosen.
                varEspecialidades.Add(especialidadTodas);

                _especialidades = varEspecialidades;
                _especialidad = especialidadTodas;

                RaisePropertyChanged(() => Municipios);
                RaisePropertyChanged(() => Municipio);
                RaisePropertyChanged(() => Especialidades);
                RaisePropertyChanged(() => Especialidad);
            }
        }

        public Municipio Municipio
        {
            get
            {
                return _municipio;
            }

            set
            {
                if (value != null)
                {
                    _municipio = value;
                }
                else{
                    _municipio = municipioTodos;
                }

                RaisePropertyChanged(() => Municipio);

                // Only a real municipality triggers loading; the placeholder (ID 0) leaves the
                // current specialities. The load is started without being awaited, so the setter
                // returns before the list arrives.
                if (_municipio.ID_MUNICIPIO > 0)
                {
                    CargaEspecialidades();
                }
            }
        }
        
        public Especialidad Especialidad
        {
            get
            {
                return _especialidad;
            }

            set
            {
                // Null falls back to the placeholder, as in the state and municipality setters.
                if (value != null)
                {
                    _especialidad = value;
                }
                else
                {
                    _especialidad = especialidadTodas;
                }

                RaisePropertyChanged(() => Especialidad);
            }
        }

        public List<Estado> Estados
        {
            get
            {
                return _estados;
            }

            set
            {
                _estados = value;

                // Selects the first entry without running the Estado setter, so municipalities and
                // specialities are not rebuilt here; an empty list throws at this index.
                _estado = _estados[0];

                RaisePropertyChanged(() => Estados);
                RaisePropertyChanged(() => Estado);
            }
        }
        public List<Municipio> Municipios
        {
            get
            {
                return _municipios;
            }

            set
            {
                _municipios = value;

                // Replacing the list always resets the selection to the placeholder.
                _municipio = municipioTodos;

                RaisePropertyChanged(() => Municipios);
                RaisePropertyChanged(() => Municipio);
            }
        }

        public List<Especialidad> Especialidades
        {
            get
            {
                return _especialidades;
            }

            set
            {
                _especialidades = value;

                // Replacing the list resets the selection to the placeholder, which
                // CargaEspecialidades then assigns once more.
                _especialidad = especialidadTodas;

                RaisePropertyChanged(() => Especialidades);
                RaisePropertyChanged(() => Especialidad);
            }
        }

        public string TextoBuscar
        {
            get
            {
                return _textoBuscar;
            }

            set
            {
                _textoBuscar = value;

                RaisePropertyChanged(() => TextoBuscar);
            }
        }

        private async Task CargaEspecialidades()
        {
            try
            {
                IsBusy = true;

                // Both IDs come from the current selections, which the Municipio setter has just
                // updated; the third argument is the constant 2.
                var result = await orquestadorService.CargaEspecialidades(Estado.ID_ESTADO, Municipio.ID_MUNICIPIO, 2);

                IsBusy = false;

                if (result.Error != null && result.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(result.Error.Description, "Atención", "OK");
                    return;
                }

                var data = (OrquestadorResponse)result.Datos;

                var catalogos = JsonConvert.DeserializeObject<Especialidad[]>(data.mensaje);

                var varEspecialidades = new List<Especialidad>();

                // The resulting list keeps the placeholder first, followed by the catalog entries
                // in the service's order.
                varEspecialidades.Add(especialidadTodas);

                varEspecialidades.AddRange(catalogos);

                Especialidades = varEspecialidades;

                Especialidad = especialidadTodas;
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                // The busy flag is cleared here because an exception after it was set would
                // otherwise leave it on.
                IsBusy = false;
                await dialogService.ShowAlertAsync("Ocurrió un error al cargar los resultados. Intenta de nuevo más tarde.", "Atención", "OK");
            }
        }

        public ICommand CargaCatalogosCommand => new Command(async () => await CargaCatalogos());

        private async Task CargaCatalogos()
        {
            try
            {
                // Fetches catalogs only when Estados holds a single entry, as when the constructor
                // found nothing in storage; with stored states loaded the list is longer and
                // nothing happens.
                if (Estados.Count == 1)
                {
                    IsBusy = true;

                    var result = await orquestadorService.ObtenCatalogos();

                    IsBusy = false;

                    if (result.Error != null && result.Error.No != ErrorCode.NO_ERROR)
                    {
                        await dialogService.ShowAlertAsync(result.Error.Description, "Atención", "OK");
                        return;
                    }

                    var data = (OrquestadorResponse)result.Datos;

                    var catalogos = JsonConvert.DeserializeObject<Catalogos[]>(data.mensaje);

                    var varEstados = new List<Estado>();

                    varEstados.Add(estadoTodos);

                    // Only the states of the first catalog entry are used; an empty array throws
                    // and is logged and told to the user.
                    varEstados.AddRange(catalogos[0].Estados);

                    // The Estados setter selects the placeholder without rebuilding; assigning
                    // Estado next resets municipalities and specialities to their placeholders.
                    Estados = varEstados;

                    Estado = estadoTodos;

                    // Saved so a later constructor reads the states from storage and skips this
                    // request.
                    await storageService.GuardaEstadosAsync(Estados);
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Ocurrió un error al cargar los resultados. Intenta de nuevo más tarde.", "Atención", "OK");
            }
        }

        public ICommand BuscarManualCommand => new Command(async () => await BuscarManual());

        private async Task BuscarManual()
        {
            try
            {   
                // The position is read before the busy indicator is shown; its latitude and
                // longitude go to the search.
                var position = await geoLocatorService.GetCurrentPosition();

                IsBusy = true;

                // Sort flag 1 is sent with affiliation 4, the affiliation the results are tagged with.
                byte banOrdena = 1;

                var result = await orquestadorService.BuscaProveedoresManual(Estado.ID_ESTADO, Municipio.ID_MUNICIPIO, Especialidad.ID_ESPECIALIDAD, position.Latitude, position.Longitude, Constants.Numbers.AFILIACION_TDC, storageService.MembresiaActual().idMembresia, banOrdena);

                IsBusy = false;

                if (result.Error != null && result.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(result.Error.Description, "Atención", "OK");
                    return;
                }

                var data = (OrquestadorResponse)result.Datos;

                // A null payload means no matches: the user is told and no navigation happens.
                if(data.mensaje == null)
                {
                    await dialogService.ShowAlertAsync("No se encontraron resultados", "Atención", "OK");
                    return;
                }

                var busqueda = JsonConvert.DeserializeObject<DetalleSucursal[]>(data.mensaje);

                // Each result is marked TDC before being handed to the results page.
                foreach (DetalleSucursal d in busqueda)
                {
                    d.TDC = true;
                }

                var results = new BusquedaDTO();
                results.Afiliacion = Constants.Numbers.AFILIACION_TDC;
                results.Sucursales = busqueda;
                // Marks the DTO as coming from the picker search; Buscar leaves this unset.
                results.BusquedaManual = true;

                await navigationService.ProcessAction("resultados_busqueda", results);
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Ocurrió un error al realizar la búsqueda.", "Atención", "OK");
            }
            finally
            {
                // Runs on every path, including the early returns after alerts.
                IsBusy = false;
            }
        }

        public ICommand AbrePickerCommand => new Command<Picker>(async (picker) => await AbrePicker(picker));

        private async Task AbrePicker(Picker picker)
        {
            try
            {
                // Focusing the Picker opens its selection list; the method contains no awaits and
                // completes synchronously.
                picker.Focus();
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        public ICommand BuscarCommand => new Command<string>(async (busqueda) => await Buscar(busqueda));

        private async Task Buscar(string busqueda)
        {
            try
            {
                var position = await geoLocatorService.GetCurrentPosition();

                // An empty argument keeps the text already bound in TextoBuscar; any other value
                // replaces it before the empty check below.
                if(busqueda != "")
                {
                    TextoBuscar = busqueda;
                }
                
                if (TextoBuscar == "")
                {
                    await dialogService.ShowAlertAsync("Introduzca texto a buscar", "Atención", "OK");
                    return;
                }

                // Without a position the search is skipped; the user may open the GPS settings
                // through the platform ISettingsService and must then search again.
                if (position == null)
                {
                    var configurar = await dialogService.ShowConfirmAsync("CYLAZA necesita acceder a tu ubicación para poder mostrar los resultados. ¿Deseas activar el GPS?", "Atención", "Aceptar", "Cancelar");

                    if (configurar)
                    {
                        DependencyService.Get<ISettingsService>().OpenGPSSettings();
                    }
                    
                    return;
                }

                IsBusy = true;

                var result = await orquestadorService.BuscaProveedoresPalabra(TextoBuscar, position.Latitude, position.Longitude, Constants.Numbers.AFILIACION_TDC, storageService.MembresiaActual().idMembresia);

                IsBusy = false;

                if (result.Error != null && result.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(result.Error.Description, "Atención", "OK");
                    return;
                }

                // When Datos is null, no alert is shown and the screen stays as it is.
                if(result.Datos != null)
                {
                    var data = (OrquestadorResponse)result.Datos;

                    if (data.mensaje == null)
                    {
                        await dialogService.ShowAlertAsync("No se encontraron resultados", "Atención", "OK");
                        return;
                    }

                    var busquedas = JsonConvert.DeserializeObject<DetalleSucursal[]>(data.mensaje);

                    foreach (DetalleSucursal d in busquedas)
                    {
                        d.TDC = true;
                    }

                    // Same result shape as BuscarManual, but without BusquedaManual set.
                    var results = new BusquedaDTO();
                    results.Afiliacion = Constants.Numbers.AFILIACION_TDC;
                    results.Sucursales = busquedas;
                    await navigationService.ProcessAction("resultados_busqueda", results);
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Ocurrió un error al realizar la búsqueda.", "Atención", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

    }
}

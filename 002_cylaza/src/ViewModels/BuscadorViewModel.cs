namespace cylaza.ViewModels
{
    using Autofac;
    using LorvoNo.Services.Container;
    using Newtonsoft.Json;
    using Plugin.Geolocator.Abstractions;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using cylaza.Model;
    using cylaza.Services.GeoLocator;
    using cylaza.Services.Orquestador;
    using cylaza.Services.Storage;
    using Xamarin.Forms;
    using LorvoNo.ViewModels.Base;
    using cylaza.Services.AppCenter;
    using LorvoNo.Constants;

    public class BuscadorViewModel : ViewModelBase
    {
        /// <summary>
        /// Services are resolved once in the constructor and used by every command below.
        /// </summary>
        IStorageService storageService;
        IOrquestadorService orquestadorService;
        IGeoLocatorService geoLocatorService;

        List<Estado> _estados;
        List<Municipio> _municipios;
        Estado _estado;
        Municipio _municipio;

        List<Especialidad> _especialidades;
        Especialidad _especialidad;
        /// <summary>
        /// These placeholder instances stand for "no filter" (ID 0); the setters fall back to these
        /// same objects when given null, and every list this class builds puts them at index 0.
        /// </summary>
        Estado estadoTodos = new Estado() { ID_ESTADO = 0, ESTADO = "Todos" };
        Municipio municipioTodos = new Municipio() { ID_MUNICIPIO = 0, MUNICIPIO = "Todos" };
        Especialidad especialidadTodas = new Especialidad() { ID_ESPECIALIDAD = 0, ESPECIALIDAD = "Todas" };

        string _textoBuscar;

        /// <summary>
        /// Logs caught exceptions through RegistroAppCenter; every handler in this class reports
        /// through it.
        /// </summary>
        private RegistroError ac = new RegistroError();
        /// <summary>
        /// Seeds every list so the pickers have at least a placeholder; an exception is logged and
        /// swallowed, so the view model is still created but its lists may stay unset.
        /// </summary>
        public BuscadorViewModel()
        {
            try
            {
                
                storageService = ContainerService.Resolve<IStorageService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();
                geoLocatorService = ContainerService.Resolve<IGeoLocatorService>();
                // Starts as the empty string, which is the value Buscar compares against when
                // deciding to ask for text.
                TextoBuscar = "";

                if (storageService.Estados().Count > 0)
                {
                    Estados = storageService.Estados();
                }
                else
                {
                    // A list holding only the placeholder has Count 1, which is exactly what makes
                    // CargaCatalogos fetch the catalog from the server.
                    Estados = new List<Estado>() { estadoTodos };
                }

                Municipios = new List<Municipio>() { municipioTodos };
                Especialidades = new List<Especialidad>() { especialidadTodas };

            }
            catch(Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        public Estado Estado
        {
            get { return _estado; }
            set
            {
                // Null falls back to the placeholder so the ID check below always has an object to
                // read.
                if (value != null)
                    _estado = value;
                else
                    _estado = estadoTodos;

                RaisePropertyChanged(() => Estado);

                var mun = new List<Municipio>();
                mun.Add(municipioTodos);
                if (_estado.ID_ESTADO != 0)
                    mun.AddRange(_estado.Municipios);
                _municipios = mun;
                _municipio = municipioTodos;

                // Specialties depend on the municipality, so they drop back to only Todas until a
                // real municipality is chosen.
                var esp = new List<Especialidad>();
                esp.Add(especialidadTodas);
                _especialidades = esp;
                _especialidad = especialidadTodas;

                RaisePropertyChanged(() => Municipios);
                RaisePropertyChanged(() => Municipio);
                RaisePropertyChanged(() => Especialidades);
                RaisePropertyChanged(() => Especialidad);
            }
        }

        public Municipio Municipio
        {
            get { return _municipio; }
            set
            {
                if (value != null)
                    _municipio = value;
                else
                    _municipio = municipioTodos;

                RaisePropertyChanged(() => Municipio);

                if (_municipio.ID_MUNICIPIO > 0)
                    CargaEspecialidades();
            }
        }

        public Especialidad Especialidad
        {
            get { return _especialidad; }
            set
            {
                if (value != null)
                    _especialidad = value;
                else
                    _especialidad = especialidadTodas;

                RaisePropertyChanged(() => Especialidad);
            }
        }

        public List<Estado> Estados
        {
            get { return _estados; }
            set
            {
                _estados = value;
                // Precondition: the list is non-empty. Index 0 is selected without running the
                // Estado setter's cascade, so municipalities are not rebuilt here; CargaCatalogos
                // assigns Estado afterwards to do that.
                _estado = _estados[0];
                RaisePropertyChanged(() => Estados);
                RaisePropertyChanged(() => Estado);
            }
        }

        public List<Municipio> Municipios
        {
            get { return _municipios; }
            set
            {
                _municipios = value;
                // Replacing the list resets the selection to the placeholder, since the old
                // selection may not be in the new list.
                _municipio = municipioTodos;
                RaisePropertyChanged(() => Municipios);
                RaisePropertyChanged(() => Municipio);
            }
        }

        public List<Especialidad> Especialidades
        {
            get { return _especialidades; }
            set
            {
                _especialidades = value;
                _especialidad = especialidadTodas;
                RaisePropertyChanged(() => Especialidades);
                RaisePropertyChanged(() => Especialidad);
            }
        }

        public string TextoBuscar
        {
            set
            {
                _textoBuscar = value;
                RaisePropertyChanged(() => TextoBuscar);
            }
            get { return _textoBuscar; }
        }

        /// <summary>
        /// Uses the currently selected state and municipality IDs; the resulting list is Todas
        /// followed by what the server returned.
        /// </summary>
        async Task CargaEspecialidades()
        {
            try
            {
                IsBusy = true;
                var _dto = await orquestadorService.CargaEspecialidades(Estado.ID_ESTADO, Municipio.ID_MUNICIPIO, 1);
                IsBusy = false;

                // Only an Error object carrying a code other than NO_ERROR is shown; a response
                // with a null Error continues to the deserialization.
                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(_dto.Error.Description, "Atención", "OK");
                    return;
                }

                OrquestadorResponse lista = (OrquestadorResponse)_dto.Datos;
                Especialidad[] especialidades = JsonConvert.DeserializeObject<Especialidad[]>(lista.mensaje);
                List<Especialidad> esp = new List<Especialidad>();
                esp.Add(especialidadTodas);
                esp.AddRange(especialidades);
                // The Especialidades setter already selects Todas; the next line assigns it again
                // and raises one more notification.
                Especialidades = esp;
                Especialidad = especialidadTodas;
            }
            catch(Exception ex)
            {
                ac.RegistroAppCenter(ex);
                // Clears the busy flag here because an exception can skip the reset that follows
                // the awaited call.
                IsBusy = false;
            }
        }

        public ICommand AbrePickerCommand
        {
            get { return new Command<Picker>(async (Picker picker) => await AbrePicker(picker)); }
        }

        async Task AbrePicker(Picker picker)
        {
            try
            {
                // Focusing a Picker programmatically opens its selection dialog, so a bound
                // control can open the picker.
                picker.Focus();
            }
            catch(Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        public ICommand CargaCatalogosCommand
        {
            get { return new Command(async () => await CargaCatalogos()); }
        }

        async Task CargaCatalogos()
        {
            try
            {
                
                // Count 1 means only the placeholder is present (nothing came from storage), so
                // the catalog is fetched; with a stored list this method does nothing.
                if (Estados.Count == 1)
                {
                    IsBusy = true;
                    var _dto = await orquestadorService.ObtenCatalogos();
                    IsBusy = false;

                    if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                    {
                        await dialogService.ShowAlertAsync(_dto.Error.Description, "Atención", "OK");
                        return;
                    }

                    OrquestadorResponse catalogo = (OrquestadorResponse)_dto.Datos;
                    Catalogos[] catalogos = JsonConvert.DeserializeObject<Catalogos[]>(catalogo.mensaje);

                    List<Estado> estados = new List<Estado>();
                    estados.Add(estadoTodos);
                    // Only the first Catalogos entry's states are used.
                    estados.AddRange(catalogos[0].Estados);
                    Estados = estados;
                    // Runs the Estado setter's cascade so municipalities and specialties reset to
                    // match the new list.
                    Estado = estadoTodos;
                    // Persisting the list lets the constructor load it from storage next time and
                    // skip this fetch.
                    await storageService.GuardaEstadosAsync(Estados);
                }
            }
            catch (System.Exception ex)
            {
                ac.RegistroAppCenter(ex);
                IsBusy = false;
            }
        }

        public ICommand BuscarManualCommand
        {
            get { return new Command(async () => await BuscarManual()); }
        }

        async Task BuscarManual()
        {
            try
            {
                var position = await geoLocatorService.GetCurrentPosition();

                IsBusy = true;
                byte BanOrdena = 0;
                var _dto = await orquestadorService.BuscaProveedoresManual(Estado.ID_ESTADO, Municipio.ID_MUNICIPIO, Especialidad.ID_ESPECIALIDAD, position.Latitude, position.Longitude,
                Constants.Numbers.AFILIACION_MEDICA, storageService.MembresiaActual().idMembresia, BanOrdena);
                IsBusy = false;

                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(_dto.Error.Description, "Atención", "OK");
                    return;
                }

                OrquestadorResponse lista = (OrquestadorResponse)_dto.Datos;

                // A null mensaje is the no-results case and stops before deserialization.
                if (lista.mensaje == null)
                {
                    await dialogService.ShowAlertAsync("No se encontraron resultados", "Atención", "OK");
                    return;
                }

                DetalleSucursal[] _sucursales = JsonConvert.DeserializeObject<DetalleSucursal[]>(lista.mensaje);
                BusquedaDTO _busqueda = new BusquedaDTO();
                _busqueda.Afiliacion = Constants.Numbers.AFILIACION_MEDICA;
                _busqueda.Sucursales = _sucursales;
                // Marks the results as coming from the filtered search; Buscar leaves this flag at
                // its default.
                _busqueda.BusquedaManual = true;
                await navigationService.ProcessAction("resultados_busqueda", _busqueda); 
            }
            catch(Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Ocurrió un error al realizar la búsqueda.", "Atención", "OK");
            }
            finally
            {
                // Runs on every exit, including the early returns and the catch, so the busy
                // indicator is never left on.
                IsBusy = false;
            }
        }

        public ICommand BuscarCommand
        {
            get { return new Command<string>(async (string busqueda) => await Buscar(busqueda)); }
        }

        async Task Buscar(string busqueda)
        {
            try
            {
                var position = await geoLocatorService.GetCurrentPosition();
                // An empty argument keeps the text already bound, e.g. the user typed "cardio" and
                // the command fired with "" still searches "cardio".
                if (busqueda != "")
                    TextoBuscar = busqueda;


                if (TextoBuscar == "")
                {
                    await dialogService.ShowAlertAsync("Introduzca texto a buscar", "Atención", "OK");
                    return;
                }

                // Without a position the search is not run; the user may be sent to the GPS
                // settings, and the method returns either way.
                if (position == null)
                {
                    if (await dialogService.ShowConfirmAsync("CYLAZA necesita acceder a tu ubicación para poder mostrar los resultados. ¿Deseas activar el GPS?",
                        "Atención", "Aceptar", "Cancelar"))
                    {
                        DependencyService.Get<cylaza.Services.Settings.ISettingsService>().OpenGPSSettings();
                    }

                    return;
                }


                IsBusy = true;
                var _dto = await orquestadorService.BuscaProveedoresPalabra(TextoBuscar, position.Latitude, position.Longitude, Constants.Numbers.AFILIACION_MEDICA, storageService.MembresiaActual().idMembresia);
                IsBusy = false;

                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(_dto.Error.Description, "Atención", "OK");
                    return;
                }

                OrquestadorResponse lista = (OrquestadorResponse)_dto.Datos;

                if (lista.mensaje == null)
                {
                    await dialogService.ShowAlertAsync("No se encontraron resultados", "Atención", "OK");
                    return;
                }

                DetalleSucursal[] _sucursales = JsonConvert.DeserializeObject<DetalleSucursal[]>(lista.mensaje);
                BusquedaDTO _busqueda = new BusquedaDTO();
                _busqueda.Afiliacion = Constants.Numbers.AFILIACION_MEDICA;
                _busqueda.Sucursales = _sucursales;

                await navigationService.ProcessAction("resultados_busqueda", _busqueda);
                return;
            }
            catch(Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Ocurrió un error al realizar la búsqueda.", "Atención", "OK");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

/*
 * Drives a limited-offer coupon screen. CargaCatalogos fills the state list from local storage, or
 * from the remote catalog when storage is empty, then selects the saved state or the first one.
 * Choosing a different state through Estado starts a coupon load: one service call returns coupon
 * ids for that state, and a second returns their details for the current membership. Each coupon
 * gets an icon and is wrapped in a CuponContainerOF, whose save command routes back to
 * GuardaCupon. GuardaCupon stores the coupon locally and reloads the list. Caught exceptions are
 * logged and shown as alerts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Navigation;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class OfertaLimitadaViewModel : ViewModelBase
    {
        private bool _hayDatos;

        private IStorageService storageService;
        private IOrquestadorService orquestadorService;

        private List<Estado> _estados;
        private Estado _estado;

        private List<CuponContainerOF> _cupones;
        private int _cargas;

        /// <summary>
        /// Each catch block in this class passes its exception here before showing an alert.
        /// </summary>
        private RegistroError ac = new RegistroError();

        public OfertaLimitadaViewModel()
        {
            // Errors while resolving services are logged and not rethrown, so this block never
            // makes construction throw.
            try
            {
                HayDatos = false;
                storageService = ContainerService.Resolve<IStorageService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            }
            catch (Exception e) {
                ac.RegistroAppCenter(e);
            }
        }

        public bool TieneCupones {
            set {
            } get {
                // Derived from Cupones, so the Cupones setter raises this change too. A null or
                // empty list counts as no coupons.
                return _cupones != null && _cupones.Count > 0;
            }
        }

        public List<CuponContainerOF> Cupones {
            get {
                return _cupones;
            }
            set {
                _cupones = value;
                RaisePropertyChanged(() => Cupones);
                RaisePropertyChanged(() => TieneCupones);
            }
        }

        public Estado Estado {
            get {
                return _estado;
            }
            set {
                // The previous value lets the setter skip a reload when the same ID_ESTADO is
                // picked again. For example, picking state 5 while state 5 is current only raises
                // the change notice. A null value never starts a load.
                Estado estadoAnterior = _estado;
                _estado = value;
                RaisePropertyChanged(() => Estado);
                if (_estado != null)
                {
                    if (estadoAnterior == null || estadoAnterior.ID_ESTADO != _estado.ID_ESTADO)
                    {
                        // Neither call is awaited, so the setter returns before coupons arrive.
                        // The counter in CargaCupones discards results from a load that a newer
                        // one has overtaken.
                        CargaCupones();
                        storageService.GuardaEstadoActualAsync(_estado);
                    }
                }
            }
        }

        public List<Estado> Estados {
            get {
                return _estados;
            }
            set {
                _estados = value;
                RaisePropertyChanged(() => Estados);
            }
        }

        public bool HayDatos {
            get {
                return _hayDatos;
            }
            set {
                _hayDatos = value;
                RaisePropertyChanged(() => HayDatos);
             }
        }

        public System.Windows.Input.ICommand AbrePickerCommand {
            get {
                return new Command<Picker>(async (picker)=> await AbrePicker(picker));
            }
        }

        private async Task AbrePicker(Picker picker)
        {
            // Focusing a Xamarin.Forms Picker opens its list of choices.
            picker.Focus();
        }

        public System.Windows.Input.ICommand CargaCatalogosCommand {
            get {
                return new Command(async () => await CargaCatalogos());
            }
        }

        private async Task CargaCatalogos() 
        {
            try
            {
                // Stored states are used first. The remote catalog is fetched only when storage
                // returns an empty list.
                List<Estado> estados = storageService.Estados();
                if (estados.Count == 0)
                {
                    RemoteResponseDTO response;
                    // IsBusy brackets the remote call. The catch also clears it, because an
                    // exception would skip the reset on the next line.
                    IsBusy = true;
                    response = await orquestadorService.ObtenCatalogos();
                    IsBusy = false;
                    // A missing Error object counts as success. Only a code other than NO_ERROR
                    // stops here, and it leaves Estados unchanged.
                    if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                    {
                        await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                        return;
                    }
                    // The payload is a JSON string inside the OrquestadorResponse. Only the states
                    // of the first catalog entry are used.
                    Catalogos[] catalogos = JsonConvert.DeserializeObject<Catalogos[]>(((OrquestadorResponse)response.Datos).mensaje);

                    List<Estado> listaEstados = new List<Estado>();
                    listaEstados.AddRange(catalogos[0].Estados);

                    Estados = listaEstados;

                    // After this save, the next call finds stored states and skips the remote
                    // fetch.
                    await storageService.GuardaEstadosAsync(Estados);
                }
                else
                {
                    Estados = estados;
                }
                // With no saved state, the first entry is chosen; if Estados is empty, Estados[0]
                // throws and the catch shows the unavailable alert. Otherwise the entry with the
                // same ID_ESTADO is assigned, so the selection is an object from Estados. If no
                // entry matches, Estado keeps its current value.
                Estado estado = storageService.EstadoActual();
                if (estado == null)
                {
                    Estado = Estados[0];
                }
                else
                {
                    foreach (Estado estadoS in Estados)
                    {
                        if (estadoS.ID_ESTADO == estado.ID_ESTADO)
                        {
                            // Assigning through the property starts the coupon load when the ID
                            // differs from the current selection.
                            Estado = estadoS;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
            }
        }

        /// <summary>
        /// A fresh list is filled and then assigned, so the view gets one change notice with the
        /// full result; a load overtaken by a later one (another state) is dropped.
        /// </summary>
        private async Task CargaCupones()
        {
            List<CuponContainerOF> lista = new List<CuponContainerOF>();
            // Example: a load for state A takes ticket 1. If a load for state B takes ticket 2
            // before A's finishes, A compares 1 with 2 and discards its list.
            var carga = ++_cargas;
            await CargaCuponesAfiliacion(Constants.Numbers.AFILIACION_MEDICA, lista);
            if (carga == _cargas)
                Cupones = lista;
        }

        /// <summary>
        /// Appends to the caller's list instead of returning one. Every error or alert path returns
        /// before anything is added, so the caller then assigns an empty list.
        /// </summary>
        private async Task CargaCuponesAfiliacion(int idAfiliacion, List<CuponContainerOF> lista)
        {
            try
            {
                RemoteResponseDTO response;
                IsBusy = true;
                // Reads Estado when the call is made, which may differ from the state that started
                // the load.
                response = await orquestadorService.CuponesOferta(Estado.ID_ESTADO, idAfiliacion);
                IsBusy = false;
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                    return;
                }
                // The first response supplies only coupon ids. The details need a second call
                // keyed by the current membership.
                CuponDTO[] cupones = JsonConvert.DeserializeObject<CuponDTO[]>(((OrquestadorResponse)response.Datos).mensaje);
                List<int> idCupones = new List<int>();
                foreach (CuponDTO cuponDTO in cupones)
                {
                    idCupones.Add(cuponDTO.IdCupon);
                }
                // With no ids, the second call is skipped and nothing is added to the list.
                if (idCupones.Count > 0)
                {
                    IsBusy = true;
                    response = await orquestadorService.DetalleCupones(storageService.MembresiaActual().idMembresia,
                                                        idCupones);
                    IsBusy = false;
                    if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                    {
                        await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                        return;
                    }
                    Cupon[] cuponesObtenidos = JsonConvert.DeserializeObject<Cupon[]>(((OrquestadorResponse)response.Datos).mensaje);
                    foreach (Cupon cupon in cuponesObtenidos)
                    {
                        // When the affiliation passed in equals AFILIACION_TDC, its icon overrides
                        // the provider type. Otherwise types 1 to 4 each get their own image, and
                        // any other type reuses the type 1 image.
                        if (idAfiliacion == Constants.Numbers.AFILIACION_TDC)
                        {
                            cupon.Icono = "buscadoriconotdc.png";
                        }
                        else if (cupon.idTipoProveedor == 1)
                        {
                            cupon.Icono = "buscadoriconoclinicas.png";
                        }
                        else if (cupon.idTipoProveedor == 2)
                        {
                            cupon.Icono = "buscadoriconolaboratorios.png";
                        }
                        else if (cupon.idTipoProveedor == 3)
                        {
                            cupon.Icono = "buscadoriconohospitales.png";
                        }
                        else if (cupon.idTipoProveedor == 4)
                        {
                            cupon.Icono = "buscadoriconofarmacias.png";
                        }
                        else {
                            cupon.Icono = "buscadoriconoclinicas.png";
                        }
                        // Passing this lets each row call GuardaCupon on the view model that
                        // loaded it.
                        lista.Add(new CuponContainerOF(cupon, this));
                    }
                }
            }
            catch (Exception e) {
                ac.RegistroAppCenter(e);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Ocurrió un error al recuperar los cupones. Intenta de nuevo más tarde.", "Atención", "OK");
            }
        }

        public async Task GuardaCupon(Cupon cupon)
        {
            try
            {
                // Guest memberships go to the invitado navigation action, and nothing is sent to
                // the service.
                if (storageService.MembresiaActual().Invitado)
                {
                    await navigationService.ProcessAction("invitado");
                    return;
                }
                RemoteResponseDTO response;
                IsBusy = true;
                response = await orquestadorService.GuardaCupon(cupon.Id_Cupon, storageService.MembresiaActual().idMembresia, storageService.MembresiaActual().idSocio);
                IsBusy = false;
                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                    return;
                }
                CuponGuardado cuponGuardado = JsonConvert.DeserializeObject<CuponGuardado>(((OrquestadorResponse)response.Datos).mensaje);
                // An empty reply means the server saved nothing, even without an error code.
                if (cuponGuardado != null)
                {
                    await dialogService.ShowAlertAsync("Cupon guardado", "Atención", "OK");
                    // The stored list of saved coupons is read, extended and written back whole.
                    // It is not checked for duplicates, so saving the same coupon twice adds it
                    // twice.
                    List<Cupon> cuponesG = storageService.CuponesGuardados();
                    cuponesG.Add(cupon);
                    await storageService.GuardaCuponesAsync(cuponesG);
                    // Reloading refreshes the coupons for the current state after a successful
                    // save.
                    await CargaCupones();
                }
                else
                {
                    await dialogService.ShowAlertAsync("No se pudo guardar el cupon", "Atención", "OK");
                }
            }
            catch (Exception e) {
                ac.RegistroAppCenter(e);
                IsBusy = false;
                await dialogService.ShowAlertAsync("No se pudo guardar el cupon", "Atención", "OK");
            }
        }
    }

    /// <summary>
    /// Wraps one Cupon for a list row. It holds an expand/collapse pair and a save command that
    /// delegates to the owning OfertaLimitadaViewModel.
    /// </summary>
    public class CuponContainerOF : ViewModelBase
    {
        private bool _muestraMas;
        private bool _muestraMenos;
        public Cupon Cupon { get; set; }
        public OfertaLimitadaViewModel ViewModel { get; set; }

        public CuponContainerOF(Cupon cupon, OfertaLimitadaViewModel viewModel)
        {
            Cupon = cupon;
            ViewModel = viewModel;
            // Rows start collapsed, because setting MuestraMenos to true sets MuestraMas to false.
            MuestraMenos = true;
        }

        public bool MuestraMas {
            get {
                return _muestraMas;
            }
            set {
                _muestraMas = value;
                // Both setters write both fields and raise both notices, which keeps the two flags
                // opposite. Setting MuestraMas to false has the same effect as setting
                // MuestraMenos to true.
                _muestraMenos = !_muestraMas;
                RaisePropertyChanged(() => MuestraMas);
                RaisePropertyChanged(() => MuestraMenos);
            }
        }

        public bool MuestraMenos {
            get {
                return _muestraMenos;
            }
            set {
                _muestraMenos = value;
                _muestraMas = !_muestraMenos;
                RaisePropertyChanged(() => MuestraMas);
                RaisePropertyChanged(() => MuestraMenos);
            }
        }

        public System.Windows.Input.ICommand MuestraMasCommand {
            get {
                return new Command(async () => await MuestraMasM());
            }
        }

        private async Task MuestraMasM()
        {
            MuestraMas = true;
        }

        public System.Windows.Input.ICommand MuestraMenosCommand {
            get {
                return new Command(async () => await MuestraMenosM());
            }
        }

        private async Task MuestraMenosM()
        {
            MuestraMenos = true;
        }

        public System.Windows.Input.ICommand GuardaCuponCommand {
            get {
                return new Command(async () => await GuardaCupon());
            }
        }

        private async Task GuardaCupon()
        {
            // Saving goes through the parent view model, so the guest check, alerts and list
            // reload all happen there.
            await ViewModel.GuardaCupon(Cupon);
        }
    }
}

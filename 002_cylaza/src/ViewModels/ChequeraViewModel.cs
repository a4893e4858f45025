/*
 * Backs a coupon book screen: it lists featured coupons for a chosen state, filtered by a health
 * or credit-card type, and lets the member save one. Choosing a state (restored by CargaCatalogos
 * or picked by the user) or a type triggers CargaCupones, which gathers coupons for each active
 * type into one fresh list. Each type uses a two-step orchestrator call, first featured IDs and
 * then their details. A load counter drops results from loads overtaken by a newer one. Each
 * coupon is wrapped in a CuponContainerCH holding a reference back to this view model, so its save
 * command can call GuardaCupon, which stores the coupon locally and reloads the list.
 */
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using cylaza.Model;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;
using IContainer = Autofac.IContainer;
using cylaza.Views;
using cylaza.Services.AppCenter;
using cylaza.Constants;

namespace cylaza.ViewModels
{
    public class ChequeraViewModel : ViewModelBase
    {
        bool _hayDatos;
        IStorageService storageService;
        IOrquestadorService orquestadorService;
        List<Estado> _estados;
        Estado _estado;
        List<CuponContainerCH> _cupones;
        /// <summary>
        /// Type flags read by CargaCupones; MuestraTipo only toggles the type-selection panel.
        /// </summary>
        bool _tipoSalud, _tipoTDC, _muestraTipo;
        string _descriptionListCoupons;
        /// <summary>
        /// Incremented at the start of each CargaCupones call so only the latest load assigns its
        /// result.
        /// </summary>
        int _cargas;

        private RegistroError ac = new RegistroError();

        public ChequeraViewModel()
        {
            HayDatos = false;
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            // The health type is selected by default, so the first load fetches health coupons
            // only.
            TipoSalud = true;
            TipoTDC = false;
        }

        public string DescriptionListCoupons
        {
            set
            {
                _descriptionListCoupons = value;
                RaisePropertyChanged(() => DescriptionListCoupons);
            }
            get { return _descriptionListCoupons; }
        }

        public bool TipoSalud
        {
            get { return _tipoSalud; }
            set
            {
                _tipoSalud = value;
                RaisePropertyChanged(() => TipoSalud);
            }
        }

        public bool TipoTDC
        {
            get { return _tipoTDC; }
            set
            {
                _tipoTDC = value;
                RaisePropertyChanged(() => TipoTDC);
            }
        }

        public bool MuestraTipo
        {
            get { return _muestraTipo; }
            set
            {
                _muestraTipo = value;
                RaisePropertyChanged(() => MuestraTipo);
            }
        }

        /// <summary>
        /// Derived from Cupones; the setter ignores its value, and the Cupones setter raises the
        /// change notification for it.
        /// </summary>
        public bool TieneCupones
        {
            get
            {
                return _cupones != null && _cupones.Count > 0;
            }
            set { }
        }

        public List<CuponContainerCH> Cupones
        {
            get { return _cupones; }
            set
            {
                _cupones = value;
                RaisePropertyChanged(() => Cupones);
                RaisePropertyChanged(() => TieneCupones);
            }
        }

        public Estado Estado
        {
            get { return _estado; }
            // A reload and a save of the current state happen only when the new state's ID differs
            // from the previous one; picking the same ID again does nothing and null clears
            // without loading. Neither call is awaited.
            set
            {
                var estadoOld = _estado;

                _estado = value;
                RaisePropertyChanged(() => Estado);
                if (_estado != null)
                {
                    if (estadoOld == null || estadoOld.ID_ESTADO != _estado.ID_ESTADO)
                    {
                        CargaCupones();
                        storageService.GuardaEstadoActualAsync(_estado);
                    }
                }
            }
        }

        public List<Estado> Estados
        {
            get { return _estados; }
            set
            {
                _estados = value;
                RaisePropertyChanged(() => Estados);
            }
        }

        public bool HayDatos
        {
            get { return _hayDatos; }
            set
            {
                _hayDatos = value;
                RaisePropertyChanged(() => HayDatos);
            }
        }

        public ICommand MuestraVentanaTipoCommand
        {
            get { return new Command(async () => await MuestraVentanaTipo()); }
        }

        async Task MuestraVentanaTipo()
        {
            // Toggles the visibility of the type panel.
            MuestraTipo = !MuestraTipo;
        }

        public ICommand MuestraTipoBusquedaCommand
        {
            get { return new Command<string>(async (string tipo) => await MuestraTipoBusqueda(tipo)); }
        }

        async Task MuestraTipoBusqueda(string tipo)
        {
            // "1" selects health only, "2" credit card only; any other value clears both, so the
            // next load assigns an empty list and TieneCupones becomes false.
            TipoSalud = tipo == "1" ? true : false;
            TipoTDC = tipo == "2" ? true : false;

            // Skips the load until a state has been chosen, since CargaCuponesAfiliacion reads
            // Estado.ID_ESTADO.
            if (Estado != null)
                await CargaCupones();
            MuestraTipo = false;
        }

        public ICommand CargaCatalogosCommand
        {
            get { return new Command(async () => await CargaCatalogos()); }
        }

        async Task CargaCatalogos()
        {
            try
            {
                // Stored states are used when present; the server is asked only when storage has
                // none.
                var estados = storageService.Estados();
                if (estados.Count == 0)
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

                    List<Estado> arregloEstados = new List<Estado>();
                    // A fresh placeholder with ID 0 is put first; the Estado setter treats it like
                    // any state, so ID 0 is passed to the coupon service.
                    arregloEstados.Add(new Estado() { ID_ESTADO = 0, ESTADO = "Todos" });
                    arregloEstados.AddRange(catalogos[0].Estados);

                    Estados = arregloEstados;
                    await storageService.GuardaEstadosAsync(Estados);
                }
                else
                    Estados = estados;

                //Recupera el ultimo estado que guardaron
                var guardado = storageService.EstadoActual();
                // With no saved state the first entry is chosen. A saved ID that is not in the
                // list leaves Estado unchanged, so no coupons load.
                if (guardado == null)
                    Estado = Estados[0];
                else
                {
                    foreach (var estado in Estados)
                    {
                        if (estado.ID_ESTADO == guardado.ID_ESTADO)
                        {
                            Estado = estado;
                            break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ac.RegistroAppCenter(ex);
                IsBusy = false;
                // Also clears the busy flag, since the exception may skip the reset after the
                // awaited call.
                await dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
            }
        }

        async Task CargaCupones()
        {
            // One list is shared by both affiliation loads, so health coupons come first and
            // credit-card coupons after them.
            var lista = new List<CuponContainerCH>();
            // The counter is taken before any await, so each call gets a distinct number; e.g. if
            // load 3 is still waiting when load 4 starts, load 3 sees _cargas = 4 and discards its
            // list.
            var carga = ++_cargas;

            if (TipoSalud)
                await CargaCuponesAfiliacion(Constants.Numbers.AFILIACION_MEDICA, lista);

            if (TipoTDC)
                await CargaCuponesAfiliacion(Constants.Numbers.AFILIACION_TDC, lista);

            // A new list instance is assigned rather than mutating the old one, so bindings see a
            // changed reference. A load overtaken by a later one (another state or type) is dropped.
            if (carga == _cargas)
                Cupones = lista; //Nos aseguramos de que el dataTemplate se redibuje.
        }

        /// <returns>The cupones afiliacion.</returns>
        /// <param name="idAfiliacion">Identifier afiliacion.</param>
        /// <param name="lista">Lista.</param>
        async Task CargaCuponesAfiliacion(int idAfiliacion, List<CuponContainerCH> lista)
        {
            try
            {
                // Step one asks for featured coupon IDs for the state; step two asks for their
                // details. Failures throw into the catch below, which logs and alerts, and the
                // finally clears the busy flag.
                IsBusy = true;
                //Servicio Metodo ListaCuponesDestacados
                var _dto = await orquestadorService.CuponesDestacados(Estado.ID_ESTADO, idAfiliacion.Equals(Constants.Numbers.AFILIACION_TDC) ? 1 : 0);
                IsBusy = false;

                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                {
                    // A version error shows its own description and returns quietly, adding
                    // nothing to the list.
                    if (_dto.Error.No == ErrorCode.VERSION_ERROR)
                    {
                        await dialogService.ShowAlertAsync(_dto.Error.ErrorDescription ?? "", "Atención", "Aceptar");
                        return;
                    }
                    DescriptionListCoupons = Constants.Strings.NO_COUPONS;
                    throw new Exception($"Problemas con el servicio de ListaCuponesDestacados: {_dto.Error.Description}");
                }

                // A response with a null Error falls through to the final else and is treated as a
                // failure.
                if (_dto.Error != null && _dto.Error.No == ErrorCode.NO_ERROR)
                {
                    var destacados = JsonConvert.DeserializeObject<CuponDTO[]>(((OrquestadorResponse)_dto.Datos).mensaje);
                    if (destacados != null && destacados.Length > 0)
                    {
                        // The IDs are collected so all details come back in a single request.
                        var ids = new List<int>();
                        foreach (var destacado in destacados)
                            ids.Add(destacado.IdCupon);

                        //Servicio Metodo CuponesDestacados
                        IsBusy = true;
                        _dto = await orquestadorService.DetalleCupones(storageService.MembresiaActual().idMembresia, ids);
                        IsBusy = false;

                        if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                            throw new Exception($"Problemas con el servicio de CuponesDestacados: {_dto.Error.Description}");

                        if (_dto.Error != null && _dto.Error.No == ErrorCode.NO_ERROR)
                        {
                            var cupones = JsonConvert.DeserializeObject<Cupon[]>(((OrquestadorResponse)_dto.Datos).mensaje);

                            if (cupones != null && cupones.Length > 0)
                            {
                                foreach (var cupon in cupones)
                                {
                                    // Credit-card coupons share one icon; health coupons pick one
                                    // by idTipoProveedor 1 to 4, and any other value gets the
                                    // clinic icon.
                                    if (idAfiliacion == Constants.Numbers.AFILIACION_TDC)
                                        cupon.Icono = "buscadoriconotdc.png";
                                    else
                                    {
                                        if (cupon.idTipoProveedor == 1)//Clinica
                                            cupon.Icono = "buscadoriconoclinicas.png";

                                        else if (cupon.idTipoProveedor == 2) //Laboratorio
                                            cupon.Icono = "buscadoriconolaboratorios.png";

                                        else if (cupon.idTipoProveedor == 3) //Hospital
                                            cupon.Icono = "buscadoriconohospitales.png";

                                        else if (cupon.idTipoProveedor == 4) //Farmacia
                                            cupon.Icono = "buscadoriconofarmacias.png";

                                        else
                                            cupon.Icono = "buscadoriconoclinicas.png";
                                    }

                                    // Each wrapper keeps this view model so its save command can
                                    // call GuardaCupon.
                                    lista.Add(new CuponContainerCH(cupon, this));
                                }
                            }
                            else
                                DescriptionListCoupons = Constants.Strings.NO_COUPONS;
                        }
                        else
                            throw new Exception($"Problemas con el servicio de CuponesDestacados");
                    }
                }
                else
                    throw new Exception("Problemas con el servicio de ListaCuponesDestacados");
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("Ocurrió un error al recuperar los cupones. Intenta de nuevo más tarde.", "Atención", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Public so each CuponContainerCH can save its coupon through this view model.
        /// </summary>
        public async Task GuardaCupon(Cupon cupon)
        {
            try
            {
                //Si es socio invitado, se debe realizar el alta en la siguiente pantalla
                if (storageService.MembresiaActual().Invitado)
                {
                    // A guest membership is sent to the registration screen instead of saving.
                    await navigationService.ProcessAction("invitado");
                    return;
                }

                IsBusy = true;
                //Servicio Metodo GuardarCupon
                var _dto = await orquestadorService.GuardaCupon(cupon.Id_Cupon, storageService.MembresiaActual().idMembresia, storageService.MembresiaActual().idSocio);

                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                    throw new Exception($"Problemas con el servicio de TomaCupon: {_dto.Error.Description}");

                if (_dto.Error != null && _dto.Error.No == ErrorCode.NO_ERROR)
                {
                    var cuponGuardado = JsonConvert.DeserializeObject<CuponGuardado>(((OrquestadorResponse)_dto.Datos).mensaje);
                    // The server's code and usage IDs are copied onto the coupon, and it is marked
                    // as not redeemed with the current local time as a string before being stored.
                    cupon.IdCodigoCupon = cuponGuardado.id_codigoCupon;
                    cupon.idCuponUtilizado = cuponGuardado.Id_Cupon_Utilizado;
                    cupon.Calificado = 0;
                    cupon.Cajeado = "NO CANJEADO";
                    cupon.FechaCanje = DateTime.Now.ToString();
                    // The whole stored list is read, the coupon appended, and the list written
                    // back.
                    var cupones = storageService.CuponesGuardados();
                    cupones.Add(cupon);
                    await storageService.GuardaCuponesAsync(cupones);
                    storageService.CreaAlertaCupones();
                    await dialogService.ShowAlertAsync("Cupón guardado exitosamente", "Listo", "OK");
                    // Reloads the list after the success alert so the view reflects the saved
                    // coupon.
                    await CargaCupones();
                }
                else
                    throw new Exception("Problemas con el servicio de TomaCupon");
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                await dialogService.ShowAlertAsync("No se pudo guardar el cupón.", "Atención", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }

    /// <summary>
    /// One coupon row: it holds the coupon, its expanded state and a save command routed to the
    /// parent view model.
    /// </summary>
    public class CuponContainerCH : ViewModelBase
    {
        public Cupon Cupon { get; set; }
        public ChequeraViewModel ViewModel { get; set; }
        public double Width { get; set; }
        bool _muestraMas;

        public CuponContainerCH(Cupon cupon, ChequeraViewModel viewModel)
        {
            Cupon = cupon;
            ViewModel = viewModel;
            // Width in device-independent units: pixel width divided by density, e.g. 1080 px at
            // density 3 gives 360.
            Width = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
        }

        public bool MuestraMas
        {
            get { return _muestraMas; }
            set
            {
                _muestraMas = value;
                RaisePropertyChanged(() => MuestraMas);
            }
        }

        public ICommand MuestraMasCommand
        {
            get { return new Command(() => MuestraMasM()); }
        }

        void MuestraMasM()
        {
            // Toggles whether the row shows its extra details.
            MuestraMas = !MuestraMas;
        }

        public ICommand GuardaCuponCommand
        {
            get { return new Command(async () => await GuardaCupon()); }
        }

        async Task GuardaCupon()
        {
            // Delegates to the parent, which handles guests, busy state and errors.
            await ViewModel.GuardaCupon(Cupon);
        }

    }
}

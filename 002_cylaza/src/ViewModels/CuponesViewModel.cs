/*
 * Loads the member's saved coupons for display. It reads the locally stored list, then asks the
 * orchestrator service for the server's list keyed by the membership's idSocio. On success it
 * stores that list, sorts it by idCuponUtilizado from highest to lowest, and publishes it through
 * Cupones, which also refreshes TieneCupones. On a non-version error it shows the message and
 * falls back to the stored list; on a version error it only alerts. Exceptions from the
 * constructor or from CargaCupones are logged through RegistroError, and DetalleCuponCommand
 * passes a tapped coupon to the "cupones_detalle" navigation action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using LorvoNo.ViewModels.Base;
using cylaza.Model;
using cylaza.Services.Storage;
using cylaza.Services.Orquestador;
using LorvoNo.Services.Container;
using Xamarin.Forms;
using Newtonsoft.Json;
using LorvoNo.Constants;
using LorvoNo.Services.Remote;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using Acr.UserDialogs;
using cylaza.Services.AppCenter;

namespace cylaza.ViewModels
{
    public class CuponesViewModel : ViewModelBase
    {

        IStorageService storageService;
        IOrquestadorService orquestadorService;
        string _descriptionListSavedCoupons;
        ObservableCollection<Cupon> _cupones = new ObservableCollection<Cupon>();
        RegistroError ac = new RegistroError();

        public CuponesViewModel()
        {
            // If resolution fails, the exception is logged and the services stay null, so the
            // first service call in CargaCupones throws and is caught and logged there.
            try {
                storageService = ContainerService.Resolve<IStorageService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            } catch (Exception ex) {
               ac.RegistroAppCenter(ex);
            }
        }

        public string DescriptionListSavedCoupons
        {
            get => _descriptionListSavedCoupons;
            set
            {
                _descriptionListSavedCoupons = value;
                RaisePropertyChanged(() => DescriptionListSavedCoupons);
            }
        }

        /// <summary>
        /// Derived from _cupones, and the setter discards what it is given. The Cupones setter
        /// raises this property's change notification.
        /// </summary>
        public bool TieneCupones
        {
            get => _cupones != null && _cupones.Count > 0;
            set
            {
                return;
            }
        }

        public ObservableCollection<Cupon> Cupones
        {
            get => _cupones;
            set
            {
                _cupones = value;
                RaisePropertyChanged(() => Cupones);
                RaisePropertyChanged(() => TieneCupones);
            }
        }

        public ICommand CargaCuponesCommand
        {
            // Each read builds a new Command around an async void method, which the command cannot
            // await, so CargaCupones handles its own completion and errors.
            get => new Command(() => CargaCupones());
        }

        async void CargaCupones()
        {
            try
            {
                IsBusy = true;
                List<Cupon> listService = new List<Cupon>();
                // CuponesGuardados keys the list by the membership that MembresiaActual loads.
                storageService.MembresiaActual();
                List<Cupon> listStorage = storageService.CuponesGuardados();
                // Reverses in place. OrderByDescending is stable, so this only decides the order
                // of coupons that share an idCuponUtilizado.
                listStorage?.Reverse();

                RemoteResponseDTO respuesta = await orquestadorService.ObtieneCuponGuardado(storageService.MembresiaActual().idSocio);
                if (respuesta.Error != null)
                {
                    // A version error returns before Cupones is touched, so the screen keeps its
                    // current list. It shows ErrorDescription, while the next branch shows
                    // Description.
                    if (respuesta.Error.No == ErrorCode.VERSION_ERROR)
                    {
                        await dialogService.ShowAlertAsync(respuesta.Error.ErrorDescription, "Atención", "OK");
                        return;
                    }
                    else if (respuesta.Error.No != ErrorCode.NO_ERROR)
                    {
                        await dialogService.ShowAlertAsync(respuesta.Error.Description, "Atención", "OK");
                        // If nothing is stored, listStorage is null and the list shows empty.
                        Cupones = new ObservableCollection<Cupon>(listStorage?.OrderByDescending(m => m.idCuponUtilizado).ToList() ?? new List<Cupon>());
                        return;
                    }
                    else if (respuesta.Error.No == ErrorCode.NO_ERROR)
                    {
                        // The message holds the coupon list as JSON. That list is saved before
                        // sorting, and OrderByDescending builds a new list, so storage keeps the
                        // server's order and only the view is sorted; ids 3, 7 and 5 display as 7,
                        // 5, 3.
                        OrquestadorResponse response = (OrquestadorResponse)respuesta.Datos;
                        listService = JsonConvert.DeserializeObject<List<Cupon>>(response.mensaje);
                        await storageService.GuardaCuponesAsync(listService);
                        listService = listService?.OrderByDescending(m => m.idCuponUtilizado)?.ToList();
                        Cupones = new ObservableCollection<Cupon>(listService);
                        storageService.CreaAlertaCupones();
                        return;
                    }
                }

                // Reached only when Error is null: the stored list is shown with the
                // no-saved-coupons text, then the throw sends the case to the log while finally
                // clears IsBusy.
                DescriptionListSavedCoupons = Constants.Strings.NO_SAVED_COUPONS;
                listStorage = listStorage?.OrderByDescending(m => m.idCuponUtilizado).ToList();
                Cupones = new ObservableCollection<Cupon>(listStorage ?? new List<Cupon>());
                throw new Exception("Problemas con el servicio de ObtieneCuponGuardado");

            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ICommand DetalleCuponCommand
        {
            get => new Command<Cupon>(async (e) => await DetalleCupon(e));
        }

        /// <summary>
        /// The tapped coupon becomes the navigation data for the detail action.
        /// </summary>
        async Task DetalleCupon(Cupon cupon)
        {
            await navigationService.ProcessAction("cupones_detalle", cupon);
        }

    }
}

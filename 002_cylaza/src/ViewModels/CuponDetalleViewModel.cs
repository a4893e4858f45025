/*
 * Shows one saved Cupon passed in as navigation data and lets the member redeem, delete or rate it
 * through the orquestador service. Each action first confirms or validates, then calls the service
 * and stops with the service's description on an error. On success it updates the coupon and the
 * locally saved coupon list through ActualizaGuardado. MuestraMas and ShowPopupCalificar are view
 * toggles, and a rating needs the comment to pass validation.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using cylaza.Helpers;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Detail of one saved coupon: its code to redeem it, deleting it and rating it with a comment.
    /// </summary>
    public class CuponDetalleViewModel : ViewModelBase
    {
        IStorageService storageService;
        IOrquestadorService orquestadorService;
        Validators validators = new Validators();
        Cupon _cupon;
        bool _muestraMas, _showPopupCalificar;
        string _comentarios;
        /// <summary>
        /// Replaced on every rating attempt, so the view sees the latest HasError for the comment.
        /// </summary>
        Validator _comentarioValidator = new Validator();
        RegistroError ac = new RegistroError();

        public CuponDetalleViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // If the argument is not a Cupon, as yields null and the page has no coupon.
            Cupon = navigationData as Cupon;
        }

        public Cupon Cupon
        {
            get => _cupon;
            set
            {
                _cupon = value;
                RaisePropertyChanged(() => Cupon);
            }
        }

        public bool MuestraMas
        {
            get => _muestraMas;
            set
            {
                _muestraMas = value;
                RaisePropertyChanged(() => MuestraMas);
            }
        }

        public bool ShowPopupCalificar
        {
            get => _showPopupCalificar;
            set
            {
                _showPopupCalificar = value;
                RaisePropertyChanged(() => ShowPopupCalificar);
            }
        }

        public string Comentarios
        {
            get => _comentarios;
            set
            {
                _comentarios = value;
                RaisePropertyChanged(() => Comentarios);
            }
        }

        public Validator ComentarioValidator
        {
            get => _comentarioValidator;
            set
            {
                _comentarioValidator = value;
                RaisePropertyChanged(() => ComentarioValidator);
            }
        }

        /// <summary>
        /// Each tap flips the flag, so the same command opens and closes.
        /// </summary>
        public ICommand MuestraMasCommand => new Command(() => MuestraMas = !MuestraMas);

        public ICommand ShowHideCalificaPopupCommand => new Command(() => ShowPopupCalificar = !ShowPopupCalificar);

        public ICommand CanjeaCuponCommand => new Command(async () => await CanjeaCupon());

        public ICommand EliminaCuponCommand => new Command(async () => await EliminaCupon());

        /// <summary>
        /// The parameter is the number of stars tapped (1 to 5).
        /// </summary>
        public ICommand CalificaCuponCommand => new Command<int>(async (calificacion) => await CalificaCupon(calificacion));

        /// <summary>
        /// The code is shown to the branch; once confirmed the coupon is redeemed on the server.
        /// </summary>
        async Task CanjeaCupon()
        {
            try
            {
                // A cancelled confirmation returns before IsBusy is set, so nothing is sent.
                if (!await dialogService.ShowConfirmAsync($"Presenta este código en la sucursal: {Cupon.Codigo}", "Canjear cupón", "Canjear", "Cancelar"))
                    return;
                IsBusy = true;
                // IsBusy is cleared as soon as the service answers, before any alert; finally
                // covers the paths that throw.
                var _dto = await orquestadorService.CanjeaCupon(Cupon.idCuponUtilizado, Cupon.Codigo, Cupon.IdCodigoCupon);
                IsBusy = false;
                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(_dto.Error.Description, "Atención", "OK");
                    return;
                }
                // The coupon is marked redeemed locally with the current time as text and then
                // saved, so the saved list matches the server.
                Cupon.Cajeado = "CANJEADO";
                Cupon.FechaCanje = DateTime.Now.ToString();
                await ActualizaGuardado(false);
                await dialogService.ShowAlertAsync($"Cupón canjeado con el código {Cupon.Codigo}", "Listo", "OK");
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

        async Task EliminaCupon()
        {
            try
            {
                if (!await dialogService.ShowConfirmAsync("¿Deseas eliminar este cupón?", "Eliminar cupón", "Eliminar", "Cancelar"))
                    return;
                IsBusy = true;
                var _dto = await orquestadorService.EliminaCupon(Cupon.idCuponUtilizado);
                IsBusy = false;
                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(_dto.Error.Description, "Atención", "OK");
                    return;
                }
                // It is removed from the saved list before the page is popped, since the page is
                // left once the coupon is gone.
                await ActualizaGuardado(true);
                await dialogService.ShowAlertAsync("Cupón eliminado", "Listo", "OK");
                await navigationService.PopPage();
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

        async Task CalificaCupon(int calificacion)
        {
            try
            {
                // The comment is checked before anything else; with an error, the tapped stars are
                // dropped and no call is made.
                ComentarioValidator = validators.VoidValidator(Comentarios, "El comentario");
                if (ComentarioValidator.HasError)
                    return;
                IsBusy = true;
                // The member's idSocio comes from the currently stored membership.
                var _dto = await orquestadorService.CalificaCupon(Cupon.idSucursal, Cupon.idProveedor, storageService.MembresiaActual().idSocio, Cupon.idCuponUtilizado, calificacion, Comentarios);
                IsBusy = false;
                if (_dto.Error != null && _dto.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(_dto.Error.Description, "Atención", "OK");
                    return;
                }
                // The stars given are kept on the coupon, and the rating popup closes.
                Cupon.Calificado = calificacion;
                ShowPopupCalificar = false;
                await ActualizaGuardado(false);
                await dialogService.ShowAlertAsync("Gracias por calificar tu cupón", "Listo", "OK");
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

        /// <summary>
        /// The local list of saved coupons follows the change (or loses the coupon), and the page
        /// rereads the coupon's flags.
        /// </summary>
        async Task ActualizaGuardado(bool elimina)
        {
            storageService.MembresiaActual();
            // The saved list is read fresh, matched by idCuponUtilizado and saved back whole; a
            // coupon missing from it is neither added nor saved.
            var cupones = storageService.CuponesGuardados();
            var indice = cupones.FindIndex(c => c.idCuponUtilizado == Cupon.idCuponUtilizado);
            if (indice >= 0)
            {
                if (elimina)
                    cupones.RemoveAt(indice);
                else
                    cupones[indice] = Cupon;
                await storageService.GuardaCuponesAsync(cupones);
            }
            // Raised in every case, also when the coupon was not in the saved list.
            RaisePropertyChanged(() => Cupon);
        }
    }
}

/*
 * Loads the stored notifications once, when the view model is built, into a bindable list. A
 * tapped notification is then handed to the navigation service as the detail action's parameter,
 * which carries it to the detail screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LorvoNo.Services.Container;
using LorvoNo.Services.Navigation;
using LorvoNo.ViewModels.Base;
using cylaza.Model;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class NotificacionesViewModel : ViewModelBase
    {
        private List<Notificacion> _notificaciones;
        private IStorageService storageService;

        public NotificacionesViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            // Storage is read only here. The view shows later changes only if Notificaciones is
            // assigned again, because only the setter raises the change notice.
            Notificaciones = storageService.ObtenNotificaciones();
        }

        public List<Notificacion> Notificaciones {
            set {
                _notificaciones = value;
                RaisePropertyChanged(() => Notificaciones);
            }
            get {
                return _notificaciones;
            }
        }

        public System.Windows.Input.ICommand DetalleNotificacionCommand {
            get {
                // A new Command is built on every read. The tapped Notificacion arrives as the
                // command parameter and goes straight to the navigation call.
                return new Command<Notificacion>(async (notif) => await DetalleNotificacion(notif));
            }
        }

        private async Task DetalleNotificacion(Notificacion notificacion)
        {
            await navigationService.ProcessAction("detalle_notificacion", notificacion);
        }
    }
}

/*
 * Picks the first screen after login. Guests go to "red", and members go to "membresia`; for a
 * member with no notification record, NotificacionAsync(false) is written first.
 */
using System;
using System.Threading.Tasks;
using LorvoNo.ViewModels.Base;
using System.Windows.Input;
using Xamarin.Forms;
using LorvoNo.Services.Container;
using cylaza.Services.Storage;

namespace cylaza.ViewModels
{
    public class MainViewModel : ViewModelBase
    {

        readonly IStorageService storageService;
      

        public MainViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
        }

        public ICommand ShowInitialViewCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ShowInitialView();
                });
            }
        }


        /// <summary>
        /// Reads MembresiaActual, so a membership must already be stored. Both member branches end
        /// at "membresia" and differ only in the NotificacionAsync(false) call made when
        /// HayNotificacion is false.
        /// </summary>
        async Task ShowInitialView()
        {
            if (!storageService.MembresiaActual().Invitado)
            {
                if (!storageService.HayNotificacion())
                {
                    await storageService.NotificacionAsync(false);
                    await navigationService.ProcessAction("membresia");
                }
                else
                {
                    await navigationService.ProcessAction("membresia");
                }
            }
            else
            {
                await navigationService.ProcessAction("red");
            }
        }
    }
}

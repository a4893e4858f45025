/*
 * Routes each option code of the registration menu to a navigation action; for the guest option it
 * first stores a placeholder membership.
 */
namespace cylaza.ViewModels
{
    using LorvoNo.Services.Container;
    using LorvoNo.ViewModels.Base;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using cylaza.Services.Storage;
    using Xamarin.Forms;

    using System;
    using cylaza.Model;
    using cylaza.Services.AppCenter;

    public class MenuRegistroViewModel : ViewModelBase
    {
        /*** Services ***/
        IStorageService storageService;
                
        public MenuRegistroViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
        }

        public ICommand MuestraOpcionCommand { get { return new Command<string>(async (string opt) => await MuestraOpcion(opt)); } }
        async Task MuestraOpcion(string opt)
        {
            // Codes outside 1 to 5 match no case and do nothing.
            switch (opt)
            {
                case "1":
                    await navigationService.ProcessAction("registro_membresia");
                    break;
                case "2": //ASEGURADORA
                    await navigationService.ProcessAction("registro_aseguradora");
                    break;
                case "3":
                    await navigationService.ProcessAction("registro");
                    break;
                case "4": //RENOVACION
                    await navigationService.ProcessAction("registro_renovacion");
                    break;
                case "5":
                    // The guest membership, with idMembresia 0 and the name Invitado, is saved as
                    // both current and principal before navigating, so screens that read either
                    // one from storage find it.
                    Membresia membresia = new Membresia();
                    membresia.NOMBRE_TARJETA = "Invitado";
                    membresia.idMembresia = 0;
                    membresia.NO_TARJETA = "0000000000000000";
                    await storageService.GuardaMembresiaActualAsync(membresia);
                    await storageService.GuardaMembresiaPrincipalAsync(membresia);
                    await navigationService.ProcessAction("main");
                    break;
            }
        }
    }
}

/*
 * Guest-screen view model whose only command starts the registro_membresia action through the
 * navigation service.
 */
using LorvoNo.ViewModels.Base;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class InvitadoViewModel : ViewModelBase
    {
        public InvitadoViewModel()
        {
        }
        public ICommand ComprarCommand => new Command(async () => await Comprar());
        private async Task Comprar() => await navigationService.ProcessAction("registro_membresia");
    }
}

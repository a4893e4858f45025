/*
 * Warranty view model whose single command dials a number taken from the stored current
 * membership, using the platform's URI opener.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using cylaza.Services.AppCenter;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Warranty screen: calls the member's contact line.
    /// </summary>
    public class GarantiaViewModel : ViewModelBase
    {
        RegistroError ac = new RegistroError();

        public GarantiaViewModel()
        {
        }

        public ICommand LlamaCommand => new Command(async () => await Llama());

        private async Task Llama()
        {
            try
            {
                // The number is read from the current membership at tap time; any exception from
                // the lookup or the dialing goes to RegistroAppCenter instead of propagating.
                Device.OpenUri(new Uri("tel:" + ContainerService.Resolve<IStorageService>().MembresiaActual().TelContactos));
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }
    }
}

/*
 * View model for the no-connection screen. Its one command asks the platform to dial a fixed phone
 * number and logs any exception the dial request throws.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.ViewModels.Base;
using cylaza.Services.AppCenter;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class SinInternetViewModel : ViewModelBase
    {
        RegistroError ac = new RegistroError();
        public SinInternetViewModel()
        {
        }

        public ICommand LlamaCommand => new Command(async () => await Llama());

        private async Task Llama()
        {
            try
            {
                // Device.OpenUri runs synchronously, so the catch sees any error it throws
                // directly.
                Device.OpenUri(new Uri("tel:5550000001"));
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }
    }
}

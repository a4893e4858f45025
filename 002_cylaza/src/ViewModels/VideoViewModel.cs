/*
 * View model with two commands: one dials a fixed phone number through Device.OpenUri, the other
 * opens a fixed external site through the "web" navigation action.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class VideoViewModel:ViewModelBase
    {
        public VideoViewModel()
        {
        }

        public ICommand LlamaCommand => new Command(async () => await Llama());

        private async Task Llama()
        {
            Device.OpenUri(new Uri("tel:5550000002"));
        }

        public ICommand UrlCommand => new Command(async () => await Url());

        private async Task Url()
        {
            await navigationService.ProcessAction("web", "https://clicktodoc.mx");
        }
    }
}

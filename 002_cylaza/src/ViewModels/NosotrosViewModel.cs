/*
 * Offers two commands. One opens a fixed phone number through a tel: URI handed to Device.OpenUri
 * and passes any exception to ac.RegistroAppCenter. The other navigates to the web action with the
 * URL given as the command parameter.
 */
using LorvoNo.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using cylaza.Services.AppCenter;

namespace cylaza.ViewModels
{
    public class NosotrosViewModel:ViewModelBase
    {
        #region Servicios
        private RegistroError ac = new RegistroError();
        #endregion
        #region Variables

        #endregion

        public NosotrosViewModel()
        {
            
        }

        public ICommand LlamaCommand { get { return new Command(async () => await Llama()); } }
        async Task Llama()
        {
            try
            {
                Device.OpenUri(new Uri("tel:5550100000"));
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
        }

        public ICommand UrlCommand { get { return new Command<string>(async (string url) => await Url(url)); } }
        async Task Url(string url)
        {
            await navigationService.ProcessAction("web", url);
        }
    }
}

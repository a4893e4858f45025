/*
 * Takes a string address as navigation data and exposes it as URL for the view to bind. On iOS it
 * also opens that address in the system-preferred browser.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LorvoNo.Services;
using LorvoNo.Services.Remote;
using LorvoNo.Services.Security;
using LorvoNo.ViewModels.Base;
using cylaza.Services.AppCenter;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class WebViewModel : ViewModelBase
    {
        private string _url;

        RegistroError ac = new RegistroError();

        public WebViewModel()
        {}

        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                RaisePropertyChanged(() => URL);
            }
        }

        private string direccion;
        
        public override async Task InitializeAsync(object navigationData)
        {
            // The direct cast throws for navigation data that is not a string. A null passes
            // through and leaves URL null.
            direccion = (string)navigationData;
            URL = direccion;

            // On other platforms only the bound URL is used to show the page.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                 await Xamarin.Essentials.Browser.OpenAsync(direccion, BrowserLaunchMode.SystemPreferred);
            }
        }
    }
}

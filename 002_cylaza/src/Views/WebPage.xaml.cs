using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.DeviceInfo;
using Xamarin.Essentials;
using cylaza.ViewModels;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPage : CustomNavBar
    {
        public WebPage()
        {
            InitializeComponent();
            BindingContext = new WebViewModel();
            // Subscribed after InitializeComponent, which creates webViewControl from the XAML.
            webViewControl.Navigating += WebViewControl_Navigating;
        }

        private void WebViewControl_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The page's own address loads in the view; every other navigation the view starts is
            // cancelled and opens in the default browser. A URL that Uri cannot parse throws here.
            if (e.Url == ((WebViewModel)BindingContext).URL)
                return;
            e.Cancel = true;
            Launcher.OpenAsync(new Uri(e.Url));
        }
    }
}

/*
 * Code-behind that builds the XAML, marks the page as a root, and loads a fixed video address into
 * the viewVideoW element. It turns off Android zoom controls on that element and exposes a command
 * that runs the "video" navigation action.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using cylaza.ViewModels;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPage: CustomNavBar
    {
        public VideoPage()
        {
            InitializeComponent();
            IsRoot = true;
            CargaVideo();
        }

        private void CargaVideo()
        {
            string uriWeb = "https://embedwistia-a.akamaihd.net/deliveries/<VIDEO_ID>.bin?Expires=<EXPIRES>&Signature=<SIGNATURE>&Key-Pair-Id=<KEY_PAIR_ID>";

            viewVideoW.Source = uriWeb;
            // The On<Android>() platform-specific setting changes only the Android rendering and
            // has no effect elsewhere.
            viewVideoW.On<Xamarin.Forms.PlatformConfiguration.Android>().EnableZoomControls(false);
        }
        public ICommand VideoCommand
        {
            get
            {
                // A new Command is built on every read, using the page's own NavigationService
                // rather than a view model's.
                return new Command(async () => await NavigationService.ProcessAction("video"));
            }
        }
    }
}

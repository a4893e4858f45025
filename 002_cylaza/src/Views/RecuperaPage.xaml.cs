using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorvoNo.Widgets;
using Plugin.DeviceInfo;
using LorvoNo.Models;
using LorvoNo.Common;
using Microsoft.AppCenter.Crashes;
using LorvoNo.Common.Helpers;
using LorvoNo.Widgets.RoundedButton;
using cylaza.DataBase;
using LorvoNo.Util;
using Plugin.Connectivity;
using LorvoNo.APIServices;
using Plugin.Media.Abstractions;
using Plugin.Media;
using cylaza.Common;
using static cylaza.Common.Api;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecuperaPage : CustomNavBar
    {
        /// <summary>
        /// Sets no BindingContext, so the markup's bindings such as Email, Pin and IsBusy resolve
        /// only once one is assigned.
        /// </summary>
        public RecuperaPage()
        {
            // Builds the controls declared in the XAML; it must run before any of them is used.
            InitializeComponent();
        }
    }
}

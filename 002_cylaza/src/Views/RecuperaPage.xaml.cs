/*
 * A Xamarin.Forms page deriving from CustomNavBar, whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorvoNo.Widgets;
using Plugin.DeviceInfo;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Plugin.Media.Abstractions;
using Plugin.Media;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecuperaPage : CustomNavBar
    {
        public RecuperaPage()
        {
            // Builds the controls declared in XAML; fields for named elements stay null until this
            // call.
            InitializeComponent();
        }
    }
}

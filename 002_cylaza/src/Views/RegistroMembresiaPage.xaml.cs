/*
 * Xamarin.Forms page deriving from CustomNavBar, with its layout defined in XAML compiled at build
 * time.
 */
using LorvoNo.Behaviors;
using LorvoNo.Effects;

using cylaza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroMembresiaPage : CustomNavBar
    {
        public RegistroMembresiaPage()
        {
            // Loads the XAML content; named elements stay null until this call.
            InitializeComponent();
        }
    }
}

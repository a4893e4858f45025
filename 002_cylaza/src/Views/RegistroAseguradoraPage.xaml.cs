/*
 * Code-behind for a compiled XAML view derived from CustomNavBar; construction only loads its
 * markup.
 */
using LorvoNo.Behaviors;
using cylaza.Helpers;
using cylaza.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views  {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroAseguradoraPage : CustomNavBar {
        public RegistroAseguradoraPage(){
            // Builds the controls declared in the XAML, so it must run before any are accessed.
            InitializeComponent();
        }
    }
}

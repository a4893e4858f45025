/*
 * Code-behind for a Xamarin.Forms page with compiled XAML, built on CustomNavBar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroPage : CustomNavBar
    {
        public RegistroPage() 
        {
            // Builds the page's controls from its compiled XAML.
            InitializeComponent();
        }
    }
}

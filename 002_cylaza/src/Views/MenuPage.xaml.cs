/*
 * Code-behind for a Xamarin.Forms page whose content is defined in XAML.
 */
using Xamarin.Forms;
namespace cylaza.Views
{
    public partial class MenuPage : ContentPage
    {       
        public MenuPage()
        {
            // Builds the XAML-declared controls; they stay null until this runs.
            InitializeComponent();            
        }       
    }
}

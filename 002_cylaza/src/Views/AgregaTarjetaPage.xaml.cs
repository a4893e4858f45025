/*
 * Code-behind for a CustomNavBar page whose layout comes from its paired XAML.
 */
using LorvoNo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using cylaza.ViewModels;

namespace cylaza.Views
{
    public partial class AgregaTarjetaPage : CustomNavBar
    {
        public AgregaTarjetaPage()
        {
            // Loads the XAML controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

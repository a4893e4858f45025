/*
 * Code-behind for a XAML page built on CustomNavBar, with its markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LorvoNo.Commons;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaMembresiasFacturablesPage : CustomNavBar
    {
        public ListaMembresiasFacturablesPage()
        {
            // Builds the XAML-defined elements; they stay unset until this runs.
            InitializeComponent();
        }
    }
}

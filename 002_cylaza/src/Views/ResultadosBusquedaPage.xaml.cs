using LorvoNo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultadosBusquedaPage : CustomNavBar
    {
        public ResultadosBusquedaPage()
        {
            // Builds the XAML layout; all page behavior comes from its bindings.
            InitializeComponent();
        }
    }
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagarRenovacionPage : CustomNavBar
    {
        /// <summary>
        /// Base is CustomNavBar, so this page uses the shared navigation bar.
        /// </summary>
        public PagarRenovacionPage()
        {
            // Builds the page from its compiled XAML.
            InitializeComponent();
        }
    }
}

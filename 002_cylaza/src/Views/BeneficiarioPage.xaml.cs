/*
 * Xamarin.Forms page built from compiled XAML whose constructor sets the inherited IsRoot flag to
 * true.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeneficiarioPage : CustomNavBar
    {
        public BeneficiarioPage()
        {
            InitializeComponent();
            // Set after InitializeComponent, once the XAML-defined content exists.
            IsRoot = true;
        }
    }
}

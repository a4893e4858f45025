/*
 * Builds a page from compiled XAML whose base class is CustomNavBar, then sets its inherited
 * IsRoot flag to true.
 */
using LorvoNo.Views;

using cylaza.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembresiasPage : CustomNavBar
    {
        public MembresiasPage()
        {
            InitializeComponent();

            IsRoot = true;
        }
    }
}

/*
 * Code-behind that builds the XAML, marks the page as a root with IsRoot, and binds a new
 * SinInternetViewModel.
 */
using cylaza.Services.AppCenter;
using cylaza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SinInternetPage : CustomNavBar
    {
        public SinInternetPage()
        {
            InitializeComponent();
            IsRoot = true;
            BindingContext = new SinInternetViewModel();
        }
    }
}

using LorvoNo.Services;
using LorvoNo.Services.LoadingIndicator;
using cylaza.Services.AppCenter;
using cylaza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPage: BaseContentPage
    {
        public WebPage()
        {
            InitializeComponent();
            BindingContext = new WebViewModel();
        }
    }
}

using LorvoNo.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using cylaza.ViewModels;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipsPage : CustomNavBar
    {

        /// <summary>
        /// Tips load from the XAML Appearing behavior, not here, so they reload on every
        /// appearance. The feed is not loaded here; TipsViewModel loads it when CargaTipsCommand
        /// runs.
        /// </summary>
        public TipsPage()
        {
            InitializeComponent();
            BindingContext = new TipsViewModel();
            // Set after InitializeComponent so the page is marked as a root page.
            IsRoot = true;
        }
    }
}

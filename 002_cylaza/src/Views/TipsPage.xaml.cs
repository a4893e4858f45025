using LorvoNo.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipsPage : CustomNavBar
    {

        /// <summary>
        /// Tips load from the XAML Appearing behavior, not here, so they reload on every
        /// appearance.
        /// </summary>
        public TipsPage()
        {
            InitializeComponent();
            // Set after InitializeComponent so the page is marked as a root page.
            IsRoot = true;
        }
    }
}

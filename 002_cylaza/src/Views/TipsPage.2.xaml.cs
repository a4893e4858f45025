using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using cylaza.ViewModels;

namespace cylaza.Views
{
    public partial class TipsPage : BaseContentPage
    {
        /// <summary>
        /// The feed is not loaded here; TipsViewModel loads it when CargaTipsCommand runs.
        /// </summary>
        public TipsPage()
        {
            InitializeComponent();
            BindingContext = new TipsViewModel();
        }
    }
}

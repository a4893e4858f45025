using cylaza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialPage: BaseContentPage
    {
        /// <summary>
        /// The view model starts with the video hidden until its VideoCommand runs.
        /// </summary>
        public TutorialPage()
        {
            InitializeComponent();

            BindingContext = new TutorialViewModel();

        }
    }
}

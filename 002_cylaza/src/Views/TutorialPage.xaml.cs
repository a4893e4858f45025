/*
 * Builds the tutorial page from its compiled XAML, gives it a new view model, and marks it as
 * root.
 */
using LorvoNo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using cylaza.ViewModels;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialPage : CustomNavBar
    {
        public TutorialPage()
        {
            InitializeComponent();

            // Each page instance creates its own view model, so instances share no tutorial state.
            BindingContext = new TutorialViewModel();
            IsRoot = true;
        }
    }
}

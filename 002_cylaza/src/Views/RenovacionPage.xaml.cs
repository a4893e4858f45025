/*
 * Code-behind that only loads the compiled XAML layout and leaves IsRoot untouched.
 */
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenovacionPage : CustomNavBar
    {
        public RenovacionPage()
        {
            InitializeComponent();
        }
    }
}

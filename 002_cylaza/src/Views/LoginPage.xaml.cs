/*
 * Login page code-behind that loads its compiled XAML, sets IsMain, and takes its bar color from
 * application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : CustomNavBar
    {
        public LoginPage()
        {
            InitializeComponent();
            IsMain = true;
            // The lookup throws if the key is missing, and the cast throws if the value isn't a
            // Color.
            BarBackgroundColor = (Color)Application.Current.Resources["AppBarBackgroundColor"];
        }
    }
}

/*
 * Code-behind that loads the compiled XAML layout and sets IsRoot on the CustomNavBar base.
 */
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionesPage : CustomNavBar
    {
        public NotificacionesPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

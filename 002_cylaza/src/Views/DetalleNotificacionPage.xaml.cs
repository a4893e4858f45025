/*
 * Code-behind that only loads the compiled XAML layout and leaves IsRoot on the CustomNavBar base
 * untouched.
 */
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleNotificacionPage : CustomNavBar
    {
        public DetalleNotificacionPage()
        {
            InitializeComponent();
        }
    }
}

using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleNotificacionPage : CustomNavBar
    {
        /// <summary>
        /// Modal, so a notification opened at start shows above the main page until it is closed.
        /// </summary>
        public DetalleNotificacionPage()
        {
            InitializeComponent();
            IsModal = true;
        }
    }
}

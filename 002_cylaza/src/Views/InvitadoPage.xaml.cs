using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitadoPage : CustomNavBar
    {
        /// <summary>
        /// The guest screen (actions "invitado" and "invitadoB"); opened from the menu, it starts a new stack.
        /// </summary>
        public InvitadoPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

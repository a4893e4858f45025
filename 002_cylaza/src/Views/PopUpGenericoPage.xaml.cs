/*
 * Sets up a page whose layout comes from compiled XAML, shown with a translucent black background
 * and flagged as modal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpGenericoPage : LorvoNo.Views.Base.PageBase
    {
        public PopUpGenericoPage()
        {
            InitializeComponent();
            // Black at 30 percent opacity.
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.3);
            IsModal = true;
        }
    }
}

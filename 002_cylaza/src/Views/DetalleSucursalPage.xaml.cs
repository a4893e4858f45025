/*
 * Code-behind that only loads the XAML layout and leaves IsRoot untouched.
 */
namespace cylaza.Views
{
    public partial class DetalleSucursalPage : CustomNavBar
    {
        public DetalleSucursalPage()
        {
            InitializeComponent();
        }
    }
}

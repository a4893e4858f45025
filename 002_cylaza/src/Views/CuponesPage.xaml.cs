/*
 * Code-behind that loads the XAML layout and sets IsRoot on its CustomNavBar base.
 */
namespace cylaza.Views
{
    public partial class CuponesPage : CustomNavBar
    {
        public CuponesPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

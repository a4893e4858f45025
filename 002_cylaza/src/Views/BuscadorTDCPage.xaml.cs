/*
 * Code-behind that loads the XAML layout and sets IsRoot on its CustomNavBar base.
 */
namespace cylaza.Views
{
    public partial class BuscadorTDCPage : CustomNavBar
    {
        public BuscadorTDCPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

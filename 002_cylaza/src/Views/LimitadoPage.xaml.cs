/*
 * Code-behind that loads the XAML layout and sets IsRoot on its CustomNavBar base.
 */
namespace cylaza.Views
{
    public partial class LimitadoPage : CustomNavBar
    {
        public LimitadoPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

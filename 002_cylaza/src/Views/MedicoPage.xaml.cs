/*
 * Builds the page from its XAML, then sets the inherited IsRoot flag.
 */
using Xamarin.Forms;

namespace cylaza.Views
{
    public partial class MedicoPage : CustomNavBar
    {
        public MedicoPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

/*
 * Loads EmergenciaPage's compiled XAML layout, then sets the IsRoot flag it inherits from
 * CustomNavBar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergenciaPage : CustomNavBar
    {
		public EmergenciaPage ()
		{
			InitializeComponent ();

            this.IsRoot = true;
		}
	}
}

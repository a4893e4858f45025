/*
 * Builds the page from its compiled XAML layout, then sets the inherited CustomNavBar IsRoot flag
 * to true.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using cylaza.Services;
using cylaza.Helpers;

namespace cylaza.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NosotrosPage : CustomNavBar
	{
		public NosotrosPage ()
		{
			InitializeComponent ();
            IsRoot = true;
		}
	}
}

/*
 * Page code-behind, derived from CustomNavBar, whose constructor only loads its XAML layout.
 */
using LorvoNo.Constants;
using cylaza.Constants;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
	public partial class MenuRegistroPage : CustomNavBar
	{
		public MenuRegistroPage()
		{
			// Builds the controls declared in the page's XAML markup.
			InitializeComponent();
		}
	}
}

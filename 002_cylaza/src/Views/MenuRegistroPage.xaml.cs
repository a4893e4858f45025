using LorvoNo.Constants;
using LorvoNo.Virtual;
using LorvoNo.Utils;
using APIMonitoreo;
using LorvoNo.Components;
using cylaza.Constants;
using LorvoNo.Repositories;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
	public partial class MenuRegistroPage : CustomNavBar
	{
		public MenuRegistroPage()
		{
			// Buttons send strings "1" to "5" as parameters to MuestraOpcionCommand.
			InitializeComponent();
		}
	}
}

using LorvoNo.Views;
using cylaza.ViewModels;
using cylaza.Widgets;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CompraPage : CustomNavBar {
		public CompraPage() {
			InitializeComponent();
		}
	}
}

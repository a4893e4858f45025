using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FormularioFacturacion : CustomNavBar
	{
        
	}
}

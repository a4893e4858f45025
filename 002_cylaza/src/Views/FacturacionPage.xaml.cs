/*
 * Page code-behind that loads its compiled XAML layout, then sets the inherited IsRoot flag.
 */
namespace cylaza.Views
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using cylaza.ViewModels;
	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class FacturacionPage : CustomNavBar
	{
		public FacturacionPage ()
		{
			InitializeComponent ();
			IsRoot = true;
		}
	}
}

/*
 * Code-behind for a billing form page that turns control events into view-model loads: a
 * person-type change reloads fiscal regimes, a regime change reloads CFDI uses, a five-character
 * postal code loads colonias, and a 12- or 13-character RFC fetches fiscal data. Each handler
 * reads BindingContext when the event fires and does nothing if it is not a
 * FormularioFacturacionViewModel.
 */
using System;
using cylaza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormularioFacturacion : CustomNavBar
	{
		public FormularioFacturacion ()
		{
			InitializeComponent ();
			this.IsRoot = true;
		}

		private void TipoPersona_SelectedIndexChanged(object sender, EventArgs e)
		{
			FormularioFacturacionViewModel model = this.BindingContext as FormularioFacturacionViewModel;
			if (model != null)
			{
				model.CargaRegimenFiscal();
			}
		}

        private void RegimenFiscal_SelectedIndexChanged(object sender, EventArgs e)
        {
           FormularioFacturacionViewModel model = this.BindingContext as FormularioFacturacionViewModel;
			if (model != null)
			{
				model.CargaUsoCFDI();
			}
        }

        private void CodigoPostal_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The load runs only when the text is exactly five characters long, so pasting a
            // longer code skips it.
            if (e.NewTextValue.Length == 5)
            {
	            FormularioFacturacionViewModel model = this.BindingContext as FormularioFacturacionViewModel;
	            if (model != null)
	            {
		            model.CargaColonias();
	            }
            }
        }

        private void UsoCFDI_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sends a "usoCFDI" message with the ".ok." payload from this page to MessagingCenter
            // subscribers and leaves the view model untouched.
            MessagingCenter.Send(this, "usoCFDI", ".ok.");
        }

        private void RFC_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing up to 13 characters passes through lengths 12 and 13, so ObtenerDatosFiscales
            // runs twice.
            if (e.NewTextValue.Length == 12 || e.NewTextValue.Length == 13)
            {
	            FormularioFacturacionViewModel model = this.BindingContext as FormularioFacturacionViewModel;
	            if (model != null)
	            {
		            model.ObtenerDatosFiscales();
	            }
            }
        }
    }
}

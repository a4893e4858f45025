/*
 * Gates an emergency phone call behind acceptance of terms and conditions, and opens those terms
 * in the app's web view. The terms question is asked only while Acepta is false. Once it is
 * accepted, later calls on the same view model go straight to dialing. Any exception thrown by the
 * dialog or by the dial request is logged through RegistroError, and the user is told the device
 * cannot place calls.
 */
using LorvoNo.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using cylaza.Services.AppCenter;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
	public class EmergenciaViewModel : ViewModelBase
	{
		RegistroError ac = new RegistroError();
       
        public EmergenciaViewModel()
		{
            Acepta = false;
		}


        private bool _acepta;
        public bool Acepta
        {
            get { return _acepta; }
            set
            {
                _acepta = value;
                RaisePropertyChanged(() => Acepta);
            }
        }

        public ICommand LlamaCommand
		{
			get
			{
				return new Command(async () =>
				{
					await Llama();
				});
			}
		}
		private async System.Threading.Tasks.Task Llama()
		{
			try
			{

                if (!Acepta)
                {
                    // A "No" leaves Acepta false, so the question appears again on the next call.
                    Acepta = await dialogService.ShowConfirmAsync("¿Acepta términos y condiciones?", "Atención", "Aceptar", "No");
                    if (!Acepta)
                    {
                        return;
                    }
                }
				Device.OpenUri(new Uri("tel:5550000001"));
			}
			catch (Exception ex)
			{
				ac.RegistroAppCenter(ex);
				await dialogService.ShowConfirmAsync("Dispositivo no apto para comunicaciones","Atención");
			}

		}
		public ICommand TerminosCommand
		{
			get
			{
				return new Command(async () =>
				{
					await Terminos();
				});
			}
		}
		private async System.Threading.Tasks.Task Terminos()
		{
            // The terms page is passed to the "web" navigation action as its parameter.
            string url = "https://www.membresia.example/legales/legales.html";

            await navigationService.ProcessAction("web", url);
		}
	}
}

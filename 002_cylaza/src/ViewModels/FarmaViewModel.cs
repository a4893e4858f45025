/*
 * Offers two actions: dialing a fixed number, and opening a fixed page through the "web"
 * navigation action.
 */
using LorvoNo.ViewModels.Base;
using System;
using System.Windows.Input;
using cylaza.Services.AppCenter;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
	public class FarmaViewModel : ViewModelBase
	{
		RegistroError ac = new RegistroError();

        public FarmaViewModel()
        {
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
				// A failed dial request is logged through RegistroError and not shown to the user.
				Device.OpenUri(new Uri("tel:5550000003"));
			}
			catch (Exception ex)
			{
				ac.RegistroAppCenter(ex);
			}
		}

        public ICommand UrlCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Url();
                });
            }
        }
        private async System.Threading.Tasks.Task Url()
        {
            await navigationService.ProcessAction("web", "https://farmacia.example/");
        }


    }
}

/*
 * Offers one command that opens the phone dialer with a fixed tel: URI through Device.OpenUri. Any
 * exception thrown while opening it goes to RegistroAppCenter and does not propagate.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Autofac;

namespace cylaza.ViewModels
{
    public class AgendaCitaViewModel: ViewModelBase
    {
		public AgendaCitaViewModel()
		{
		}
		RegistroError ac = new RegistroError();

		public ICommand LlamaCommand => new Command(async () => await Llama());
		private async Task Llama()
		{
			try
			{
				Device.OpenUri(new Uri("tel:5550000000"));
			}
			catch (Exception ex)
			{
				ac.RegistroAppCenter(ex);
			}
		}
	}
}

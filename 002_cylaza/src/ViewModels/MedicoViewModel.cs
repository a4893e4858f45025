/*
 * Backs a screen with a call action that is gated on accepting terms, and a command that opens the
 * legal page through the "web" navigation action.
 */
using System;
using System.Threading.Tasks;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using cylaza.Services.Storage;
using Xamarin.Forms;
using cylaza.Services.AppCenter;
using System.Windows.Input;

namespace cylaza.ViewModels
{
    public class MedicoViewModel : ViewModelBase
    {
        private RegistroError ac = new RegistroError();
        public MedicoViewModel()
        {
            // Acceptance starts false on every new instance, so the first call always asks.
            Acepta = false;
        }

        bool _acepta;
        public bool Acepta
        {
            get => _acepta;
            set
            {
                _acepta = value;
                RaisePropertyChanged(() => Acepta);
            }
        }

        #region Bind Methods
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

        /// <summary>
        /// If Acepta is false, the user is asked to confirm, and the answer is stored in Acepta so
        /// later taps skip the question. A refusal returns before dialling. An exception from
        /// opening the tel: URI shows a notice that the device cannot place calls and is passed to
        /// ac.
        /// </summary>
        async Task Llama()
        {
            try
            {
                if (!Acepta)
                {
                    Acepta = await dialogService.ShowConfirmAsync("¿Acepta términos y condiciones?", "Atención", "Aceptar", "No");
                    if (!Acepta) return;
                }
                Device.OpenUri(new Uri("tel:5550100200"));
            }
            catch (Exception ex)
            {
                await dialogService.ShowConfirmAsync("Dispositivo no apto para comunicaciones", "Atención");
                ac.RegistroAppCenter(ex);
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

        /// <summary>
        /// Same legal page and "web" action as the login screen uses.
        /// </summary>
        async Task Terminos()
        {
            var wvUrl = "https://www.portal-salud.example/legales/legales.html";
            await navigationService.ProcessAction("web", wvUrl);
        }
        #endregion Bind Methods
    }
}

/*
 * Loads the insured beneficiary of the current member's membership and shows it on the page.
 * CargaBeneficiarioSeguro runs from the page's appearing command. It first shows a fixed notice,
 * then asks the orchestrator service for the beneficiaries of the member's idSocio. It publishes
 * the first one through Beneficiario and BeneficiarioExist and writes it back into the membership
 * held in storage. RegistroBeneficiarioPageCommand navigates to the registration screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using cylaza.Model;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class BeneficiarioViewModel : ViewModelBase
    {
        private IStorageService storageService;
        private IOrquestadorService orquestadorService;

        private BeneficiarioSeguro _beneficiario;

        private List<BeneficiarioSeguro> beneficiarios;
        /// <summary>
        /// Membership read once in the constructor; CargaBeneficiarioSeguro replaces its
        /// beneficiary list and saves this same object back to storage.
        /// </summary>
        private Membresia membresia;

        private bool _beneficiarioExist;

        public BeneficiarioViewModel() : base()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();

            membresia = storageService.MembresiaActual();

            // Starts as true so the view does not show the "no beneficiary" state before
            // CargaBeneficiarioSeguro has loaded the data.
            BeneficiarioExist = true;
        }

        public BeneficiarioSeguro Beneficiario
        {
            get
            {
                return _beneficiario;
            }

            set
            {
                _beneficiario = value;
                RaisePropertyChanged(() => Beneficiario);
                // TieneBeneficiario is computed from this field, so its change is raised here too;
                // it becomes true as soon as any non-null beneficiary is set.
                RaisePropertyChanged(() => TieneBeneficiario);
            }
        }

        public bool TieneBeneficiario
        {
            get
            {
                return _beneficiario != null;
            }
        }

        public bool BeneficiarioExist
        {
            get
            {
                return _beneficiarioExist;
            }

            set
            {
                _beneficiarioExist = value;
                RaisePropertyChanged(() => BeneficiarioExist);
            }
        }

        /// <summary>
        /// Runs when the page appears (its Appearing behavior binds this command).
        /// </summary>
        public ICommand CargaBeneficiarioSeguroCommand => new Command(async () => await CargaBeneficiarioSeguro());

        private async Task CargaBeneficiarioSeguro()
        {
            // Both branches show the same text: on iOS as an action sheet whose only option is the
            // cancel button "Ok", elsewhere as an alert. Neither call is awaited, so the request
            // below starts while the notice is still open.
            if(DeviceInfo.Platform == DevicePlatform.iOS)
            {
                var config = new Acr.UserDialogs.ActionSheetConfig();
                var option = new Acr.UserDialogs.ActionSheetOption("Ok");

                config.Message = "Para asignar beneficiario del seguro de accidentes personales, ver condiciones generales del seguro en el menú otros. \n En caso de que tu membresía cuente con seguro de vida, es indispensable enviar Identificación oficial y formato F-448 -14 (consentimiento individual) al correo documentos@aseguradora.example";

                config.Cancel = option;
                UserDialogs.Instance.ActionSheet(config);
            }
            else
            {
                UserDialogs.Instance.Alert("Para asignar beneficiario del seguro de accidentes personales, ver condiciones generales del seguro en el menú otros. \n En caso de que tu membresía cuente con seguro de vida, es indispensable enviar Identificación oficial y formato F-448 -14 (consentimiento individual) al correo documentos@aseguradora.example", "Aviso", "Ok");
            }

            var membresiaActual = storageService.MembresiaActual();

            IsBusy = true;

            var result = await orquestadorService.ObtieneBeneficiarioSeguro(membresiaActual.idSocio);

            IsBusy = false;

            // A service error ends the load after the alert, leaving BeneficiarioExist and
            // Beneficiario as they were.
            if (result.Error != null && result.Error.No != ErrorCode.NO_ERROR)
            {
                await dialogService.ShowAlertAsync(result.Error.Description, "Atención", "OK");
                return;
            }

            var data = (OrquestadorResponse)result.Datos;

            // The beneficiaries arrive as a JSON array carried as a string in mensaje.
            beneficiarios = JsonConvert.DeserializeObject<List<BeneficiarioSeguro>>(data.mensaje);

            // An empty array sets BeneficiarioExist to false and skips the save; Beneficiario
            // keeps its previous value, which is null on the first load.
            BeneficiarioExist = beneficiarios.Count > 0;

            if (BeneficiarioExist)
            {
                // Only the first entry is used: if two beneficiaries are returned, the second is
                // neither shown nor stored.
                Beneficiario = beneficiarios[0];

                membresia.BeneficiariosSeguro = new List<BeneficiarioSeguro>() {
                    beneficiarios[0]
                };

                // Persists the membership with its beneficiary list replaced by the single entry
                // now shown.
                await storageService.GuardaMembresiaActualAsync(membresia);
            }
        }

        /// <summary>
        /// A new Command is built each time this property is read.
        /// </summary>
        public ICommand RegistroBeneficiarioPageCommand => new Command(async () => await RegistroBeneficiarioPage());

        private async Task RegistroBeneficiarioPage()
        {
            await navigationService.ProcessAction("registro_beneficiario");
        }


    }
}

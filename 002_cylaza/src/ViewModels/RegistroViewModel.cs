/*
 * Handles sign-up for an existing membership. Registrar checks the form fields in a fixed order
 * and stops at the first problem with an alert. It then asks the server whether the email is free,
 * and only then registers the membership with the email, a transformed PIN and the mobile number.
 * On success it announces the result and moves to the login action; EmailValido backs the email
 * check, and NombreValido offers a letters-only name check.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using LorvoNo.Constants;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Xamarin.Forms;
using LorvoNo.Services.Container;
using cylaza.Model;
using cylaza.Services.Storage;
using cylaza.Services.Orquestador;
using cylaza.Services.Crypto;
using System.Text.RegularExpressions;
using cylaza.Services.AppCenter;


namespace cylaza.ViewModels
{
    public class RegistroViewModel : ViewModelBase
    {
        public const string EMAIL_REGEXP = @"[A-Z0-9a-z\._%+-]+@[A-Za-z0-9\.-]+\.[A-Za-z]{2,4}";

        private IStorageService storageService;
        private IOrquestadorService orquestadorService;
        private ICryptoService cryptoService;
        /// <summary>
        /// Receives every exception caught by this view model.
        /// </summary>
        RegistroError ac = new RegistroError();

        private string _membresia;
        private string _email;
        private string _email2;
        private string _pin;
        private string _pin2;
        private string _celular;


        /// <summary>
        /// A failure to resolve the services is logged and swallowed, which leaves them null. The
        /// fields start as empty strings because Registrar's checks compare against "" rather than
        /// null.
        /// </summary>
        public RegistroViewModel()
        {
            try { 
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();

            Email = "";
            Pin = "";
            Membresia = "";
            Pin2 = "";
            Email2 = "";
                Celular = "";
            
           }
            catch (Exception ex)
            {
                //Error al iniciar la clase.

                ac.RegistroAppCenter(ex);

            }
        }


        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }


        public string Pin
        {
            get { return _pin; }
            set
            {
                _pin = value;
                RaisePropertyChanged(() => Pin);
            }
        }
        public string Email2
        {
            get { return _email2; }
            set
            {
                _email2 = value;
                RaisePropertyChanged(() => Email2);
            }
        }

        public string Pin2
        {
            get { return _pin2; }
            set
            {
                _pin2 = value;
                RaisePropertyChanged(() => Pin2);
            }
        }

        public string Membresia
        {
            get { return _membresia; }
            set
            {
                _membresia = value;
                RaisePropertyChanged(() => Membresia);
            }
        }
        public string Celular
        {
            get { return _celular; }
            set
            {
                _celular = value;
                RaisePropertyChanged(() => Celular);
            }
        }


        private async Task Registrar()
        {
            try
            {
                
                LoginData data = new LoginData();
                

                // Checks return after the first failing one, so the user sees one message at a
                // time, in the order the checks are written.
                if (this.Membresia == "")
                {
                    await this.dialogService.ShowAlertAsync("Capture membresía", "Atención", "OK");
                    return;
                }

                if (this.Email == "")
                {
                    await this.dialogService.ShowAlertAsync("Capture Email", "Atención", "OK");
                    return;
                }

                if (this.Email2 == "")
                {
                    await this.dialogService.ShowAlertAsync("Capture Confirmacion de Email", "Atención", "OK");
                    return;
                }
                if (this.Email != this.Email2)
                {
                    await this.dialogService.ShowAlertAsync("Emails no coinciden", "Atención", "OK");
                    return;
                }
                if (!this.EmailValido(this.Email))
                {
                    await this.dialogService.ShowAlertAsync("Capture un correo válido", "Atención", "OK");
                    return;
                }

                if (this.Celular == "")
                {
                    await this.dialogService.ShowAlertAsync("Capture Celular", "Atención", "OK");
                    return;
                }

                if (this.Pin == "")
                {
                    await this.dialogService.ShowAlertAsync("Capture PIN", "Atención", "OK");
                    return;
                }
                if (this.Pin2 == "")
                {
                    await this.dialogService.ShowAlertAsync("Capture confirmación de PIN", "Atención", "OK");
                    return;
                }

                if (this.Pin != this.Pin2)
                {
                    await this.dialogService.ShowAlertAsync("PINs no coinciden", "Atención", "OK");
                    return;
                }
                // Email availability is checked before registering, and IsBusy is cleared before
                // the result is inspected.
                IsBusy = true;
                RemoteResponseDTO response = await this.orquestadorService.ValidaCorreo(this.Email);
                IsBusy = false;

                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    await this.dialogService.ShowAlertAsync(response.Error.ErrorDescription, "Atención", "OK");
                    return;
                }
                // Only a mensaje of exactly "1" lets registration continue; any other value is
                // reported as an email that is already in use.
                if (((Model.OrquestadorResponse)response.Datos).mensaje != "1")
                {
                    await this.dialogService.ShowAlertAsync("El correo electrónico ya se encuentra registrado. Ingrese otro correo y vuelva a intentarlo.", "Atención", "OK");
                    return;
                }

                // Registro receives the value returned by cryptoService.MD5 for the PIN, not the
                // PIN as typed.
                string pinEncriptado = cryptoService.MD5(this.Pin);
                IsBusy = true;
                response = await this.orquestadorService.Registro(this.Membresia, this.Email, pinEncriptado, this.Celular);
                IsBusy = false;

                if (response.Error != null && response.Error.No != ErrorCode.NO_ERROR)
                {
                    // The server's description is shown when present; otherwise a generic failure
                    // message is shown.
                    if (response.Error.ErrorDescription != null)
                    {
                        await this.dialogService.ShowAlertAsync(response.Error.ErrorDescription, "Atención", "OK");
                    }
                    else {
                        await this.dialogService.ShowAlertAsync("No se puede agregar la membresía", "Atención", "OK");
                    }
                    
 
                    return;
                }


                var valor = ((Model.OrquestadorResponse)response.Datos);
                await this.dialogService.ShowAlertAsync("Registro exitoso. Ahora puede iniciar sesión", "Atención", "OK");

                // Navigation starts only after the awaited success alert completes.
                await this.navigationService.ProcessAction("login");
            }
            catch (Exception ex)
            {
                // IsBusy is reset here because the exception may come while a server call is in
                // progress.
                ac.RegistroAppCenter(ex);
                IsBusy = false;
                await this.dialogService.ShowAlertAsync("No se puede agregar la membresía", "Atención", "OK");
            }
        }

        public ICommand RegistrarCommand => new Command(async () => await Registrar());


        /// <summary>
        /// The pattern is anchored only with "^", so it must match from the start of the string. A
        /// string that matches is still rejected if it contains ñ or Ñ anywhere.
        /// </summary>
        public bool EmailValido(string email)
        {

            bool valido = Regex.Match(email, "^" + EMAIL_REGEXP).Success;

            if  (valido)
            {
                if (email.IndexOf('ñ') >= 0 || email.IndexOf('Ñ') >= 0)
                {
                    return false;
                }
            }

           




            return valido;
        }

        public bool NombreValido(string nombre)
        {
            // Accepts letters, accented vowels, ñ/Ñ and whitespace, and the + makes an empty
            // string fail: "José María" passes and "Ana2" fails.
            return Regex.Match(nombre, @"^[áéíóúÁÉÍÓÚA-Za-zñÑ\s]+$").Success;
        }

    }
}

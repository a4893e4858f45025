/*
 * Edits the current membership's email, phone, birth date and PIN in two steps. Guardar only
 * validates the form and raises Confirma. ConfirmaEdicion then hashes the typed PINs, sends the
 * update to the orquestador service and, on success, writes the new values back into the stored
 * membership; Cancela just lowers Confirma. The form keeps the birth date as dd/MM/yyyy and turns
 * it back into year-first order before sending it. Desligar unlinks the account, clears the stored
 * membership and navigates to login.
 */
using System;
using System.Windows.Input;
using System.Text.RegularExpressions;
using cylaza.Model;
using cylaza.Services.Storage;
using Xamarin.Forms;
using System.Globalization;
using cylaza.Services.Orquestador;
using LorvoNo.ViewModels.Base;
using LorvoNo.Services.Container;
using cylaza.Services.Crypto;

namespace cylaza.ViewModels
{
	public class EditaMembresiaViewModel : ViewModelBase
	{
		readonly IStorageService storageService;
		readonly IOrquestadorService orquestadorService;
        readonly ICryptoService cryptoService;

        public EditaMembresiaViewModel()
		{
			storageService = ContainerService.Resolve<IStorageService>();
			orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();

            // Later lines read Membresia, so it must be loaded before them; the field is set
            // directly, so no change event is raised here.
            _membresia = storageService.MembresiaActual();
			NombreUsuario = Membresia.NOMBRE_TARJETA;
			Email = Membresia.EMAIL;
			// A null phone becomes "", so Guardar's Length check does not meet a null.
			Telefono = Membresia.telTelefono != null ? Membresia.telTelefono.Trim() : "";
			Pin = "";
			Pin2 = "";
            _confirmaPIN = "";
            // FechaLimite is the current moment and FechaMinima lies 110 calendar years before it,
            // a range that matches Guardar's age limit.
            FechaLimite = DateTime.Now;
			FechaMinima = DateTime.Now.AddYears(-110);
			if (!string.IsNullOrEmpty(Membresia.FECHA_NACIMIENTO))
			{
				// The stored date can be year-first or year-last; either way Fecha ends up as
				// day/month/year, so "yyyy/MM/dd" becomes "dd/MM/yyyy" and "dd/MM/yyyy" is kept as
				// it is.
				string[] entrada = Membresia.FECHA_NACIMIENTO.Split('/');
				if (entrada[0].Length == 4)
				{
					Fecha = entrada[2] + "/" + entrada[1] + "/" + entrada[0];
				}
				if (entrada[2].Length == 4)
				{
					Fecha = entrada[0] + "/" + entrada[1] + "/" + entrada[2];
				}
			}
		}
        /// <summary>
        /// Set only after Guardar's checks all pass; ConfirmaEdicion and Cancela lower it again.
        /// </summary>
        bool _confirma;
        public bool Confirma
        {
            get { return _confirma; }
            set { _confirma = value; RaisePropertyChanged(() => Confirma); }
        }

        /// <summary>
        /// The PIN the user types to authorize the edit; its hash is sent as the current PIN.
        /// </summary>
        private string _confirmaPIN;
        public string ConfirmaPIN
        {
            get { return _confirmaPIN; }
            set { _confirmaPIN = value; RaisePropertyChanged(() => ConfirmaPIN); }
        }

        private DateTime _fechaLimite;
        public DateTime FechaLimite
        {
            get { return _fechaLimite; }
            set { _fechaLimite = value; RaisePropertyChanged(() => FechaLimite); }
        }

        private DateTime _fechaMinima;
        public DateTime FechaMinima
        {
            get { return _fechaMinima; }
            set { _fechaMinima = value; RaisePropertyChanged(() => FechaMinima); }
        }

        private Membresia _membresia;
        public Membresia Membresia
        {
            get { return _membresia; }
            set { _membresia = value; RaisePropertyChanged(() => Membresia); }
        }
        private string _email;
        public string Email
		{
			get { return _email; }
			set { _email = value; RaisePropertyChanged(() => Email); }
		}
		private string _telefono;
		public string Telefono
		{
			get { return _telefono; }
			set { _telefono = value; RaisePropertyChanged(() => Telefono); }
		}
		private string _pin;
		public string Pin
		{
			get { return _pin; }
			set { _pin = value; RaisePropertyChanged(() => Pin); }
		}
		private string _pin2;
		public string Pin2
		{
			get { return _pin2; }
			set { _pin2 = value; RaisePropertyChanged(() => Pin2); }
		}
		private string _fecha;
		public string Fecha
		{
			get { return _fecha; }
			set { _fecha = value; RaisePropertyChanged(() => Fecha); }
		}

		public ICommand CancelaCommand
		{
			get
			{
				return new Command(async () =>
				{
					await Cancela();
				});
			}
		}
		private async System.Threading.Tasks.Task Cancela()
		{
            Confirma = false;
		}

        public ICommand ConfirmaEdicionCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ConfirmaEdicion();
                });
            }
        }
        private async System.Threading.Tasks.Task ConfirmaEdicion()
        {
            var pinActual = cryptoService.MD5(ConfirmaPIN);
            // An empty Pin means no PIN change, so the new hash equals the current one and the
            // server gets the same value twice.
            var pinNuevo = Pin != "" ? cryptoService.MD5(Pin) : pinActual;
            IsBusy = true;
            // Fecha holds dd/MM/yyyy after Guardar, so the parts are reversed to yyyy/MM/dd for
            // the service.
            var fecha = Fecha.Split('/');
            var fechaNacimiento = fecha[2] + "/" + fecha[1] + "/" + fecha[0];
            var result = await orquestadorService.ActualizaMembresia(Membresia.idMembresia, Email, Telefono, pinActual, pinNuevo, fechaNacimiento);

            IsBusy = false;
            Confirma = false;

            // A null Error or NO_ERROR counts as success.
            if (result.Error != null && result.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
            {
                if (result.Error.No == LorvoNo.Constants.ErrorCode.VERSION_ERROR)
                {
                    await dialogService.ShowAlertAsync(result.Error.ErrorDescription + " (" + result.Error.No + ")", "Atención", "OK");
                }
                else if (result.Error.Description == "El Pin es incorrecto.")
                {
                    await dialogService.ShowAlertAsync("El PIN es incorrecto", "Atención", "OK");
                }
                else
                {
                    await dialogService.ShowAlertAsync("No se puede actualizar la membresía", "Atención", "OK");
                }
                return;
            }

            await dialogService.ShowAlertAsync("Datos actualizados", "Atención", "Ok");
            Membresia.EMAIL = Email;
            Membresia.telTelefono = Telefono;
            Membresia.FECHA_NACIMIENTO = Fecha;
            // The plain Pin is written only when it changed, which happens when the new and
            // current hashes differ; otherwise the stored pin stays as it was.
            Membresia.pin = pinNuevo != pinActual ? Pin : Membresia.pin;
            // Local fields are overwritten only after the server has accepted the update, so a
            // failed call leaves the stored membership untouched.
            await storageService.GuardaMembresiaActualAsync(Membresia);

        }

        public ICommand GuardarCommand
		{
			get
			{
				return new Command(async () =>
				{
					await Guardar();
				});
			}
		}
		private async System.Threading.Tasks.Task Guardar()
		{
			// Only an empty string is rejected here; a null name passes this check.
			if (NombreUsuario == "")
			{
				await dialogService.ShowAlertAsync("Capture Nombre", "Atención", "OK");
				return;
			}
			if (string.IsNullOrEmpty(Email) || !EmailValido(Email))
			{
				await dialogService.ShowAlertAsync("Capture un correo válido", "Atención", "OK");
				return;
			}
			// Two empty PINs count as a match, which leads to the "no PIN change" case in
			// ConfirmaEdicion.
			if (Pin != Pin2)
			{
				await dialogService.ShowAlertAsync("PINs no coinciden", "Atención", "OK");
				return;
			}

			//validar que fecha sea numérica y no rebase el rango máx
			DateTime fecha = new DateTime();
			// The exact format requires day/month/year with two-digit day and month, so a
			// single-digit day such as "1/05/yyyy" is rejected.
			if (!DateTime.TryParseExact(Fecha, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
			{
				await dialogService.ShowAlertAsync("El formato de fecha de nacimiento no es válido", "Atención", "OK");
				return;

			}
			if (Telefono.Length < 10)
			{
				await dialogService.ShowAlertAsync("El formato de celular no es válido", "Atención", "OK");
				return;
			}
			// 40150 is 110 × 365 days, so leap days are not counted in this limit.
			var años = new TimeSpan(40150, 0, 0, 0);
			DateTime fechaMasAntigua = DateTime.Now.Subtract(años);
			if (DateTime.Now < fecha)
			{
				await dialogService.ShowAlertAsync("La fecha de nacimiento no puede ser posterior a la fecha actual", "Atención", "OK");
				return;
			}
			// Only the years are compared, so any date falling in the same calendar year as the
			// limit passes, even one earlier than the exact limit day.
			if (fechaMasAntigua.Year > fecha.Year)
			{
				await dialogService.ShowAlertAsync("Ingresa una fecha menor a 110 años", "atención", "ok");
				return;
			}
			if (Fecha.Split('/')[2].Length < 4)
			{
				await dialogService.ShowAlertAsync("El formato del año no es correcto", "atención", "ok");
				return;
			}

            // Nothing is sent here; raising Confirma hands control to ConfirmaEdicion or Cancela.
            Confirma = true;
		}

		public bool EmailValido(string email)
		{
			// The pattern is anchored only at the start, so it needs local@domain followed by a
			// dot and 2 to 4 letters at the beginning; anything after that is not checked.
			bool IsValid = Regex.Match(email, @"^[A-Z0-9a-z\._%+-]+@[A-Za-z0-9\.-]+\.[A-Za-z]{2,4}").Success;
			if (IsValid)
			{
				// The ñ check looks at the whole string, including text after the part the pattern
				// matched.
				if (email.IndexOf('ñ') >= 0 || email.IndexOf('Ñ') >= 0)
				{
					return false;
				}
			}
			return IsValid;
		}
		public ICommand AbrioFechaCommand
		{
			get
			{
				return new Command(async () =>
				{
					await AbrioFecha();
				});
			}
		}
		private async System.Threading.Tasks.Task AbrioFecha()
		{
			// When the stored date was year-first, the constructor reordered Fecha, so the two no
			// longer match and the field is cleared when the picker opens.
			if (Fecha != Membresia.FECHA_NACIMIENTO)
			{
				Fecha = string.Empty;
			}
		}
        public ICommand DesligarCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Desligar();
                });
            }
        }
        private async System.Threading.Tasks.Task Desligar()
        {
            IsBusy = true;
            var result = await orquestadorService.DesvinculaCuenta(Membresia.idMembresia);

            IsBusy = false;

            if (result.Error != null && result.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
            {
                await dialogService.ShowAlertAsync("Ocurrió un error al desvincular la cuenta.", "Atención", "OK");
                return;
            }
            // The stored membership is cleared only after the service reports success.
            await storageService.GuardaMembresiaActualAsync(null);
            await navigationService.ProcessAction("login");
        }

        private string _nombreUsuario;
        public string NombreUsuario
        {
            get { return _nombreUsuario; }
            set
            {
                _nombreUsuario = value;
                RaisePropertyChanged(() => NombreUsuario);
            }
        }

    }
}

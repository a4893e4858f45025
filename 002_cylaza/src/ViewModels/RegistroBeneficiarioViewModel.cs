using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using cylaza.Model;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    /// <summary>
    /// View model for registering an insurance beneficiary; the selection lists are loaded from
    /// storage at construction, and a successful registration replaces the beneficiaries stored on
    /// the current membership.
    /// </summary>
    public class RegistroBeneficiarioViewModel : ViewModelBase
    {
        Membresia membresia;
        private BeneficiarioSeguro _beneficiario;
        private string _nombre;
        private string _primerApellido;
        private string _segundoApellido;
        private List<Genero> _sexos;
        private List<Genero> _sexosOriginal;
        private Genero _sexo;
        Genero sexoDefault = new Genero { ID_GENERO = 0, NOMBRE = "Seleccione" };
        private List<Parentesco> _parentescos;
        private List<Parentesco> _parentescosOriginal;
        private Parentesco _parentesco;
        Parentesco parentescoDefault = new Parentesco { ID_PARENTESCO = 0, NOMBRE = "Seleccione" };
        private DateTime _fechaNacimiento;
        private string _fecha;
        private bool _tieneBeneficiario;
        private IStorageService storageService;
        private IOrquestadorService orquestadorService;
        private DateTime _fechaMinima;
        private DateTime _fechaLimiteNacBeneficiario;
        public RegistroBeneficiarioViewModel()
        {
            // The default DateTime (year 1) stands until the user picks a date; validation reads
            // the Fecha string, not this property.
            FechaNacimiento = new DateTime();
            FechaLimiteNacBeneficiario = DateTime.Now;
            // The picker lower bound is 110 years back, matching the age check in
            // RegistroBeneficiario.
            FechaMinima = DateTime.Now.AddYears(-110);
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            // Two separate calls fill the working and original lists, so the two fields hold
            // whatever each call returns.
            _sexos = storageService.ObtenerValoresGenero();
            _sexosOriginal = storageService.ObtenerValoresGenero();
            _parentescos = storageService.ObtenerValoresParentesco();
            _parentescosOriginal = storageService.ObtenerValoresParentesco();
            membresia = storageService.MembresiaActual();

        }

        /// <summary>
        /// Sexo (Seguro de Gastos Médicos Mayores): 
        /// </summary>
        public Genero Sexo
        {
            get { return _sexo; }
            set
            {
                // A null selection falls back to the "Seleccione" placeholder (ID 0), which
                // RegistroBeneficiario refuses as no choice.
                if (value != null)
                {
                    _sexo = value;
                }
                else
                {
                    _sexo = sexoDefault;
                }

                RaisePropertyChanged(() => Sexo);
            }
        }

        /// <summary>
        /// Sexos (Seguro de Gastos Médicos Mayores): 
        /// </summary>
        public List<Genero> Sexos
        {
            get { return _sexos; }
            set
            {
                _sexos = value;
                // Setting the list always selects its first item; an empty list throws here
                // because index 0 does not exist.
                _sexo = _sexos[0];
                RaisePropertyChanged(() => Sexos);
                RaisePropertyChanged(() => Sexo);

            }
        }

        /// <summary>
        /// parentesco  ( Beneficiario / Benefiario Párentesco )
        /// </summary>
        public Parentesco Parentesco
        {
            get { return _parentesco; }
            set
            {
                if (value != null)
                {
                    _parentesco = value;
                }
                else
                {
                    // Null falls back to the placeholder with ID_PARENTESCO 0, which is refused on
                    // submit as no choice.
                    _parentesco = parentescoDefault;
                }

                RaisePropertyChanged(() => Parentesco);
            }
        }

        /// <summary>
        /// parestescos  ( Beneficiario / Benefiario Párentesco )
        /// </summary>
        public List<Parentesco> Parentescos
        {
            get { return _parentescos; }
            set
            {
                _parentescos = value;
                // Same rule as Sexos: the first entry becomes the selection, and an empty list
                // throws.
                _parentesco = _parentescos[0];
                RaisePropertyChanged(() => Parentescos);
                RaisePropertyChanged(() => Parentesco);

            }
        }

        /// <summary>
        /// datos beneficiario ( Beneficiario / Agregar nuevo beneficiario )
        /// </summary>
        public BeneficiarioSeguro Beneficiario
        {
            get { return _beneficiario; }
            set
            {
                _beneficiario = value;
                RaisePropertyChanged(() => Beneficiario);
            }
        }

        /// <summary>
        /// Nombre de Seguro Médico Mayor
        /// </summary>
        public String Nombre
        {
            get { return _nombre; }
            set
            {
                _nombre = value;
                RaisePropertyChanged(() => Nombre);
            }
        }

        /// <summary>
        /// Apellido paterno de Seguro Médico Mayor
        /// </summary>
        public String PrimerApellido
        {
            get { return _primerApellido; }
            set
            {
                _primerApellido = value;
                RaisePropertyChanged(() => PrimerApellido);
            }
        }

        /// <summary>
        /// Apellido materno de Seguro Médico Mayor
        /// </summary>
        public String SegundoApellido
        {
            get { return _segundoApellido; }
            set
            {
                _segundoApellido = value;
                RaisePropertyChanged(() => SegundoApellido);
            }
        }

        /// <summary>
        /// Fecha de nacimiento de Seguro Médico Mayor
        /// </summary>
        public DateTime FechaNacimiento
        {
            get { return _fechaNacimiento; }
            set
            {
                _fechaNacimiento = value;
                RaisePropertyChanged(() => FechaNacimiento);
            }
        }

        /// <summary>
        /// Fecha de nacimiento en string > Formato: dd/MM/yyyy
        /// </summary>
        public String Fecha
        {
            get { return _fecha; }
            set
            {
                _fecha = value;
                RaisePropertyChanged(() => Fecha);
            }
        }

        /// <summary>
        /// Si se ha registrado un beneficiario en ésta sessión
        /// </summary>
        public bool TieneBeneficiario
        {
            get { return _tieneBeneficiario; }
            set
            {
                _tieneBeneficiario = value;
                RaisePropertyChanged(() => TieneBeneficiario);
            }
        }

        /// <summary>
        /// Fecha límite minima para fecha de nacimiento Beneficiario del Seguro
        /// </summary>
        public DateTime FechaMinima
        {
            get { return _fechaMinima; }
            set
            {
                _fechaMinima = value;
                RaisePropertyChanged(() => FechaMinima);
            }
        }

        /// <summary>
        /// Fecha límite maxima para fecha de nacimiento Beneficiario del Seguro
        /// </summary>
        public DateTime FechaLimiteNacBeneficiario
        {
            get { return _fechaLimiteNacBeneficiario; }
            set
            {
                _fechaLimiteNacBeneficiario = value;
                RaisePropertyChanged(() => FechaLimiteNacBeneficiario);
            }
        }

        /// <summary>
        /// Se registra la información del Beneficiario
        /// </summary>
        public ICommand RegistroBeneficiarioCommand => new Command(async () => await RegistroBeneficiario());

        /// <summary>
        /// Validates the form, asks for confirmation, registers the beneficiary remotely and then
        /// stores it as the only beneficiary of the current membership.
        /// </summary>
        private async Task RegistroBeneficiario()
        {
            // The second surname is the only optional text field; the sex and relationship checks
            // refuse null and the placeholder (ID 0).
            if (String.IsNullOrEmpty(Nombre) || string.IsNullOrEmpty(PrimerApellido) || (_sexo?.ID_GENERO ?? 0) == 0 || (_parentesco?.ID_PARENTESCO ?? 0) == 0)
            {
                await dialogService.ShowAlertAsync("Sólo el apellido materno es opcional.", "Atención", "OK");
                return;
            }

            if (String.IsNullOrEmpty(Fecha))
            {
                await dialogService.ShowAlertAsync("Debes de registrar la fecha de nacimiento", "Atención", "OK");
                return;
            }

            DateTime nacimiento;
            // The string must be exactly dd/MM/yyyy with two-digit day and month; "5/3/1990" fails
            // and "05/03/1990" passes.
            if (!DateTime.TryParseExact(Fecha, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out nacimiento))
            {
                await dialogService.ShowAlertAsync("El formato de fecha de nacimiento no es válido", "Atención", "OK");
                return;
            }
            // 110 calendar years back, the same bound as FechaMinima.
            DateTime caduque = DateTime.Now.AddYears(-110);

            // A birth date of today passes, because nacimiento is midnight and Now is later in the day.
            if (DateTime.Now < nacimiento)
            {
                await dialogService.ShowAlertAsync("La fecha de nacimiento no puede ser posterior a la fecha actual", "Atención", "OK");
                return;
            }

            // Whole dates are compared, so a day more than 110 years back is refused.
            if (caduque > nacimiento)
            {
                await dialogService.ShowAlertAsync("Ingresa una fecha menor a 110 años", "atención", "ok");
                return;
            }

            // The message tells the user the beneficiary cannot be modified after this step;
            // cancelling returns without any change.
            var confirm = await dialogService.ShowConfirmAsync("Una vez que haya agregado a su beneficiario ya no podrá modificarlo, asegúrese de que los datos son correctos.", "Atención", "Aceptar", "Cancelar");

            if (confirm)
            {
                var partesFecha = Fecha.Split('/');
                // Reorders dd/MM/yyyy into yyyy/MM/dd; for "05/03/1990" this gives "1990/03/05"
                // before Convert.ToDateTime parses it with the current culture.
                String fechaConvert = partesFecha[2] + "/" + partesFecha[1] + "/" + partesFecha[0];

                RemoteResponseDTO response = await orquestadorService.AltaBeneficiarioSeguro(
                    membresia.idMembresia,
                    membresia.idSocio,
                    _nombre,
                    _primerApellido,
                    _segundoApellido,
                    Convert.ToDateTime(fechaConvert),
                    _sexo.ID_GENERO,
                    _parentesco.ID_PARENTESCO);

                // A response whose Error is null counts as success.
                if (response.Error != null && response.Error.No != LorvoNo.Constants.ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(response.Error.Description, "Atención", "OK");
                    return;
                }

                BeneficiarioSeguro beneficiarioSave = new BeneficiarioSeguro();
                beneficiarioSave.nombre = _nombre;
                beneficiarioSave.apellidoPaterno = _primerApellido;
                beneficiarioSave.apellidoMaterno = _segundoApellido;
                beneficiarioSave.genero = _sexo.ID_GENERO;
                beneficiarioSave.parentesco = _parentesco.ID_PARENTESCO;
                // The stored copy keeps the date in its original dd/MM/yyyy text, not the
                // reordered form sent to the service.
                beneficiarioSave.fechaNacimiento = Fecha;

                List<BeneficiarioSeguro> beneficiariosSave = new List<BeneficiarioSeguro>();
                beneficiariosSave.Add(beneficiarioSave);

                // Replaces the whole beneficiary list with one element, so any earlier
                // beneficiaries on the membership are dropped from storage.
                membresia.BeneficiariosSeguro = beneficiariosSave;

                await storageService.GuardaMembresiaActualAsync(membresia);

                Beneficiario = beneficiarioSave;
                await dialogService.ShowAlertAsync("Se registró el beneficiario de seguro correctamente", "Atención", "OK");
                await navigationService.ProcessAction("beneficiario");

            }
        }
    }
}

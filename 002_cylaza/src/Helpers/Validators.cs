/*
 * Validates form input and the app version. Each input validator returns a Validator whose
 * HasError and Message report the first failing check, with messages built from the Strings
 * templates, such as "El email no puede estar vacío."; input that passes gives false and an empty
 * message. CheckAppVersion instead fetches the expected version remotely and compares it with the
 * installed one through IsValidVersion and ParseVersion.
 */
using System;
using System.Text.RegularExpressions;
using AppCenter = cylaza.Services.AppCenter;
using System.Threading.Tasks;
using Xamarin.Forms;
using cylaza.Services.Orquestador;
using LorvoNo.Services.Container;

namespace cylaza.Helpers
{
    public class Validators
    {
        /// <summary>
        /// Last expected version read by CheckAppVersion; it is kept between calls and returned
        /// even when a later fetch fails.
        /// </summary>
        private string _expectedVersion;
        private AppCenter.RegistroError ac = new AppCenter.RegistroError();

        public Validator EmailValidator(string email)
        {
            string message = string.Empty;
            bool error = false;
            if (string.IsNullOrEmpty(email))
            {
                error = true;
                message = string.Format(Constants.Strings.NOVOID, "El email");
            }
            else if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase))
            {
                error = true;
                message = string.Format(Constants.Strings.NOFORMAT, "El email");
            }
            return new Validator { HasError = error, Message = message };
        }

        public Validator PinValidator(string pin)
        {
            string message = string.Empty;
            bool error = false;
            // Only the length is checked: at least 4 characters of any kind.
            if (string.IsNullOrEmpty(pin))
            {
                error = true;
                message = string.Format(Constants.Strings.NOVOID, "El campo");
            }
            else if (pin.Length < 4)
            {
                error = true;
                message = string.Format(Constants.Strings.NOSIZE, "El campo", "4");
            }
            return new Validator { HasError = error, Message = message };
        }

        public Validator PhoneValidator(string cel)
        {
            string message = string.Empty;
            bool error = false;
            // At least 10 characters of any kind; longer input also passes.
            if (string.IsNullOrEmpty(cel))
            {
                error = true;
                message = string.Format(Constants.Strings.NOVOID, "El celular");
            }
            else if (cel.Length < 10)
            {
                error = true;
                message = string.Format(Constants.Strings.NOSIZE, "El celular", "10");
            }
            return new Validator { HasError = error, Message = message };
        }

        public Validator CodigoPostalValidator(string codigoPostal)
        {
            string message = string.Empty;
            bool error = false;
            // At least 5 characters of any kind.
            if (string.IsNullOrEmpty(codigoPostal))
            {
                error = true;
                message = string.Format(Constants.Strings.NOVOID, "El código postal");
            }
            else if (codigoPostal.Length < 5)
            {
                error = true;
                message = string.Format(Constants.Strings.NOSIZE, "El código postal", "5");
            }
            return new Validator { HasError = error, Message = message };
        }

        public Validator RFCValidator(string RFC, string tipoPersona)
        {
            // Only the exact text "moral" lowers the minimum to 12; anything else, including
            // "Moral" or null, needs 13.
            int max = tipoPersona == "moral" ? 12 : 13;
            string message = string.Empty;
            bool error = false;
            // Three or four uppercase letters, six digits, then three uppercase letters or digits,
            // so 12 or 13 characters; lowercase fails. With "moral" a 13-character value passes
            // both checks.
            Regex validAlphaNumeric = new Regex("^([A-Z]{3,4})([0-9]{6})([A-Z0-9]{3})$");
            if (string.IsNullOrEmpty(RFC))
            {
                error = true;
                message = string.Format(Constants.Strings.NOVOID, "El RFC");
            }
            else if (RFC.Length < max)
            {
                error = true;
                message = string.Format(Constants.Strings.NOSIZE, "El RFC", max);
            }
            else if (!validAlphaNumeric.IsMatch(RFC))
            {
                error = true;
                message = string.Format(Constants.Strings.NOFORMAT, "El RFC");
            }
            return new Validator { HasError = error, Message = message };
        }

        public Validator VoidValidator(string str, string msg = "El campo")
        {
            string message = string.Empty;
            bool error = false;
            if (string.IsNullOrEmpty(str))
            {
                error = true;
                message = string.Format(Constants.Strings.NOVOID, msg);
            }
            return new Validator { HasError = error, Message = message };
        }

        public Validator DateValidator(DateTime date, string msg = "la fecha")
        {
            string message = string.Empty;
            bool error = false;
            // A date on today's calendar day, at any time, counts as not entered and yields "Debes
            // ingresar la fecha." with the default text.
            if (date.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
            {
                error = true;
                message = string.Format(Constants.Strings.MUST, msg);
            }
            return new Validator { HasError = error, Message = message };
        }

        /// <summary>
        /// Here HasError is true when the installed version is at least the expected one, and
        /// Message carries the expected version. If the fetch returns null or anything throws,
        /// including a bad version string, the result stays true.
        /// </summary>
        public async Task<Validator> CheckAppVersion()
        {
            IOrquestadorService service = ContainerService.Resolve<IOrquestadorService>();
            bool appVersionValid = true;

            try
            {
                var cdnConfig = await service.GetDataVersion();

                if (cdnConfig != null)
                {
                    _expectedVersion = cdnConfig.App.AppVersion;
                    appVersionValid = IsValidVersion((string)Xamarin.Forms.Application.Current.Resources["Version"], _expectedVersion);
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }

            return new Validator { HasError = appVersionValid, Message = _expectedVersion };
        }

        private static bool IsValidVersion(string currentVersion, string expectedVersion)
        {
            Version current = ParseVersion(currentVersion);
            Version minimum = ParseVersion(expectedVersion);

            // True when the expected version is not above the installed one; "2.3" counts as below
            // "2.3.0", because a missing component sorts before 0.
            return (minimum.CompareTo(current) <= 0);
        }

        /// <summary>
        /// Every catch rethrows, so any parse failure, such as a null or one-part string, reaches
        /// the catch in CheckAppVersion.
        /// </summary>
        private static Version ParseVersion(string input)
        {
            try
            {
                return Version.Parse(input);
            }
            catch (ArgumentNullException)
            {
                throw;
            }
            catch (ArgumentOutOfRangeException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (FormatException)
            {
                throw;
            }
            catch (OverflowException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    public class Validator
    {
        public string Message { get; set; }

        public bool HasError { get; set; }
    }
}

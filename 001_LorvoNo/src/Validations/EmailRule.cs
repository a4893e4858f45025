using System.Text.RegularExpressions;

namespace LorvoNo.Validations
{
    public class EmailRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        /// <summary>
        /// Null fails the check; a non-string T is cast to null by "as" and then passed to
        /// Regex.Match.
        /// </summary>
        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            string str =  (value as string);

            Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
            Match match = regex.Match(str);
            return match.Success;
        }
    }
}

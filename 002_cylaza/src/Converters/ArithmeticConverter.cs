/*
 * Applies one arithmetic step to a bound number. The operator comes from the first character of
 * the converter parameter and the operand from the rest, so value 10 with "*1.5" yields "15".
 * Results come back as strings, and any exception inside ends with "0".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace cylaza.Converters
{
    public class ArithmeticConverter : IValueConverter
    {
        public static char Multiply = '*';
        public static char Divide = '/';
        public static char Add = '+';
        public static char Subtract = '-';

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = "0";
            double operand;

            try
            {
                var proporcion = parameter as string;
                // A one-character parameter has no operand and returns the integer 0 rather than a
                // string; a null parameter skips this and adds 0.
                if (proporcion != null && proporcion.Length < 2)
                {
                    return 0;
                }
                char type = '+';
                var operandString = string.Empty;

                var param = parameter as string;
                if (!string.IsNullOrEmpty(param))
                {
                    type = param[0];
                    if ("*/+-".IndexOf(type) < 0)
                        return result;

                    operandString = param.Substring(1);
                }


                if (string.IsNullOrEmpty(value.ToString()))
                {
                    value = "0";
                }

                if (string.IsNullOrEmpty(operandString))
                {
                    operandString = "0";
                }


                double decValue;

                // Both numbers are parsed with the current culture, not the culture argument; a
                // non-numeric value gives "0", and a non-numeric operand returns the value text
                // unchanged.
                if (!double.TryParse(value.ToString(), out decValue))
                {
                    return result;
                }
                if (!double.TryParse(operandString, out operand))
                {
                    return value.ToString();
                }

                if (type == Multiply)
                    result = (decValue * operand).ToString();

                // "/0" follows double rules and yields infinity text rather than failing.
                if (type == Divide)
                    result = (decValue / operand).ToString();

                if (type == Add)
                    result = (decValue + operand).ToString();


                if (type == Subtract)
                    result = (decValue - operand).ToString();

            }
            catch (Exception)
            {

            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}

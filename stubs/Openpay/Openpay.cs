// Stand-in for Openpay (Xamarin SDK and card validation): checks the card (Luhn number, expiry not past,
// 3-4 digit CVV) and makes a token locally; nothing is sent and nothing is charged. Bad card data throws
// with the gateway's JSON error body (description, http_code, error_code) as the message.
using System;
using System.Linq;
using System.Threading.Tasks;
using Openpay.CardValidation.Core.Constants;
using Openpay.CardValidation.Core.Service;
using Openpay.Xamarin.Abstractions;

namespace Openpay.Xamarin.Abstractions
{
    public class Card
    {
        public string HolderName { get; set; }

        public string Number { get; set; }

        public string ExpirationMonth { get; set; }

        public string ExpirationYear { get; set; }

        public string Cvv2 { get; set; }
    }

    public class Token
    {
        public string Id { get; set; }
    }

    public interface IOpenpay
    {
        Task<Token> CreateTokenFromCard(Card card);

        Task<string> CreateDeviceSessionId();
    }
}

namespace Openpay.Xamarin
{
    public static class CrossOpenpay
    {
        public static IOpenpay Current { get; } = new OpenpayImplementation();
    }

    internal class OpenpayImplementation : IOpenpay
    {
        readonly CardValidationService validacion = new CardValidationService();

        public Task<Token> CreateTokenFromCard(Card card)
        {
            if (!validacion.IsValidNumber(card.Number))
                Falla(422, CardErrorCodes.InvalidNumber, "El número de tarjeta es inválido de acuerdo al algoritmo Luhn");
            if (!validacion.IsValidExpiry(card.ExpirationMonth, card.ExpirationYear))
                Falla(400, CardErrorCodes.Expired, "La fecha de expiración de la tarjeta es inválida o anterior a la fecha actual");
            if (!validacion.IsValidCvv(card.Cvv2))
                Falla(400, CardErrorCodes.InvalidCvv, "El código de seguridad de la tarjeta (CVV2) es inválido");
            return Task.FromResult(new Token { Id = "tok" + Guid.NewGuid().ToString("N").Substring(0, 17) });
        }

        public Task<string> CreateDeviceSessionId() => Task.FromResult(Guid.NewGuid().ToString("N"));

        static void Falla(int httpCode, int errorCode, string descripcion) =>
            throw new Exception("{\"category\":\"request\",\"description\":\"" + descripcion + "\",\"http_code\":" + httpCode + ",\"error_code\":" + errorCode + "}");
    }
}

namespace Openpay.XamarinCVV.Interfaces
{
    /// <summary>Only the namespace is imported; nothing in it is called.</summary>
    public interface ICvvValidator
    {
    }
}

namespace Openpay.CardValidation.Core.Constants
{
    internal static class CardErrorCodes
    {
        public const int InvalidNumber = 2004;
        public const int Expired = 2005;
        public const int InvalidCvv = 2006;
    }
}

namespace Openpay.CardValidation.Core.Service
{
    internal class CardValidationService
    {
        static bool Digitos(string s, int min, int max) => s != null && s.Length >= min && s.Length <= max && s.All(char.IsDigit);

        /// <summary>13 to 19 digits whose Luhn check digit is right.</summary>
        public bool IsValidNumber(string number)
        {
            if (!Digitos(number, 13, 19))
                return false;
            var suma = 0;
            for (int i = 0; i < number.Length; i++)
            {
                var d = number[number.Length - 1 - i] - '0';
                if (i % 2 == 1)
                    d = d * 2 > 9 ? d * 2 - 9 : d * 2;
                suma += d;
            }
            return suma % 10 == 0;
        }

        /// <summary>Month 1-12 and a 2- or 4-digit year; the card is good through the end of its month.</summary>
        public bool IsValidExpiry(string month, string year)
        {
            if (!Digitos(month, 1, 2) || !(Digitos(year, 2, 2) || Digitos(year, 4, 4)))
                return false;
            int mes = int.Parse(month), anio = int.Parse(year);
            if (anio < 100)
                anio += 2000;
            var hoy = DateTime.Today;
            return mes >= 1 && mes <= 12 && (anio > hoy.Year || (anio == hoy.Year && mes >= hoy.Month));
        }

        public bool IsValidCvv(string cvv) => Digitos(cvv, 3, 4);
    }
}

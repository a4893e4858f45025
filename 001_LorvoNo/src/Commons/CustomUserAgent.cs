/*
 * Builds a device-identifying User-Agent string by joining fixed tokens, the app package and
 * version, and platform, model, idiom, hex device id and manufacturer with a caller-chosen
 * separator. CreateKms calls Create and, when given a non-empty value, appends one more field made
 * from that value, a random number and a number taken from a Whirlpool hash of the value.
 * CreateKmsBase64 passes the CreateKms result through Base64Helper. Clean, ToHexString and
 * IsValidHex normalise device fields so they fit into the joined string.
 */
using System;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Xamarin.Essentials;
using System.Globalization;

namespace LorvoNo.Commons
{
    public class CustomUserAgent
    {
        /// <summary>
        /// Create a User-Agent with Information about device.
        /// </summary>
        /// <param name="separator">Default value is '@'</param>
        /// <returns></returns>
        public static string Create(string separator)
        {
            // Requires a "Version" entry in the application's resource dictionary; it supplies the
            // app version field that follows the package name.
            string shortVersionString = Xamarin.Forms.Application.Current.Resources["Version"].ToString();

            string platform = DeviceInfo.Platform.ToString();
            string packageName = AppInfo.PackageName;
            string versionString = DeviceInfo.VersionString;
            // The model name is cleaned so it adds no spaces, punctuation or bracket characters to
            // the joined string.
            string model = Clean(DeviceInfo.Model);
            string idiom = DeviceInfo.Idiom.ToString();
            // The device id is kept as is when it already reads as hex, otherwise it is
            // hex-encoded byte by byte.
            string serial = ToHexString(Plugin.DeviceInfo.CrossDeviceInfo.Current.Id);

            return JoinUserAgent(
                separator,
                "Mozilla",
                "2",
                packageName,
                shortVersionString,
                platform,
                versionString,
                model,
                idiom,
                serial,
                DeviceInfo.Manufacturer
            );
        }

         public static string CreateKms(string rnd1, string separator)
         {
            string userAgent = Create(separator);

            // Null or empty input gives exactly the plain Create result, with no extra field.
            if (string.IsNullOrEmpty(rnd1))
                return userAgent;

            string rndInt2 = RndInt2();
            string trozo = GetWhirlpoolHash(rnd1);
            // The three parts are concatenated with no delimiter; e.g. rnd1 "abc", random "42" and
            // hash suffix "1F" (31 decimal) give "abc4231".
            string value = string.Format("{0}{1}{2}", rnd1, rndInt2, Convert.ToInt32(trozo, 16));
            // Adds the new field after the full Create output, using the same separator.
            userAgent = JoinUserAgent(separator, userAgent, value);

            return userAgent;
         }

        public static string CreateKmsBase64(string rnd1, string separator)
        {
            return Base64Helper.Encode(CreateKms(rnd1, separator));
        }

        public static string RndInt2()
        {
            using (var rng = RandomNumberGenerator.Create())
            {
                var bytes = new byte[4];
                rng.GetBytes(bytes);
                // The unsigned 32-bit value is reduced modulo 999999999, so the result lies in 0
                // to 999999998; e.g. 1000000000 becomes "1".
                Int64 value = BitConverter.ToUInt32(bytes, 0) % 999999999;
                return value.ToString();
            }
        }

        public static string ToHexString(string value)
        {
            if (IsValidHex(value))
            {
                return value;
            }
            else
            {
                var sb = new StringBuilder();
                // Encodes each UTF-8 byte as two uppercase hex digits; e.g. "ab" becomes "6162".
                foreach (var b in Encoding.UTF8.GetBytes(value))
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }


        #region Private methods

        private static string Clean(string info)
        {
            var rgx = new Regex("[;,()/ ]");
            // Regex removes ; , ( ) / and spaces, then brackets and braces go; e.g. "Pixel 4 (x)"
            // becomes "Pixel4x".
            return rgx.Replace(info, "").Replace("[", "")
                                        .Replace("]", "")
                                        .Replace("{", "")
                                        .Replace("}", "");
        }

        private static string GetWhirlpoolHash(string rnd1)
        {
            string hash = WhirlpoolCryptoServiceProvider.Hash(rnd1);
            // Takes the last five characters of the hash and drops any dashes among them, leaving
            // at most five hex digits, which always fit the Int32 parse in CreateKms.
            return hash.Substring(hash.Length - 5).Replace("-", "");
        }

        private static bool IsValidHex(string value)
        {
            // Only the first eight characters after dash removal are parsed; a failed parse leaves
            // 0, and a value with the top bit set such as "FFFFFFFF" parses as -1, so both count
            // as not hex.
            Int32.TryParse(value.Replace("-", "").Substring(0, 8), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out int resultado);
            return resultado > 0;
        }

        private static string JoinUserAgent(string separator, params string[] parts)
        {
            // string.Join writes a null part as an empty string, so an absent field still leaves
            // its separator in place.
            return string.Join(separator, parts);
        }

        #endregion
    }
}

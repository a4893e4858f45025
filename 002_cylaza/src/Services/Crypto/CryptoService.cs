using System;
using System.Text;

namespace cylaza.Services.Crypto
{
    /// <summary>
    /// MD5 gives the lowercase hex digest of the UTF-8 text (PINs are sent this way); Encode gives
    /// the Base64 of the UTF-8 text (renewal codes and the ids in the share link).
    /// </summary>
    public class CryptoService : ICryptoService
    {
        public string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                var sb = new StringBuilder();
                foreach (var b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public string Encode(string text)
        {
            return LorvoNo.Commons.Base64Helper.Encode(text);
        }
    }
}

using System;
using System.Text;
using Org.BouncyCastle.Crypto.Digests;

namespace LorvoNo.Commons
{
    public static class WhirlpoolCryptoServiceProvider
    {
        /// <summary>
        /// Whirlpool digest of the UTF-8 text, as uppercase hex pairs joined by dashes
        /// (for example "AB-01-...").
        /// </summary>
        public static string Hash(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            var digest = new WhirlpoolDigest();
            digest.BlockUpdate(bytes, 0, bytes.Length);
            var hash = new byte[digest.GetDigestSize()];
            digest.DoFinal(hash, 0);
            return BitConverter.ToString(hash);
        }
    }
}

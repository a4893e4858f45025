using System;
using System.Text;

namespace LorvoNo.Commons
{
    public static class Base64Helper
    {
        /// <summary>
        /// UTF-8 bytes of the text as Base64; the inverse of RemoteService.DecodeBase64.
        /// </summary>
        public static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}

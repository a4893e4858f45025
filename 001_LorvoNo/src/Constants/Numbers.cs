/*
 * Compile-time limits for HTTP use: a response buffer size and a 600000 timeout, milliseconds.
 */
namespace LorvoNo.Constants
{
    public class Numbers
    {
        public const long MAX_RESPONSE_CONTENT_BUFFER_SIZE = 256000;
        public const long HTTP_CLIENT_TIME_OUT = 10 * 60 * 1000; // 10 minutos


        public Numbers()
        {
        }
    }
}

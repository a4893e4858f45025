/*
 * Numeric error codes held as public static long fields, which can be reassigned at runtime, not
 * constants.
 */
namespace LorvoNo.Constants
{
    public class ErrorCode
    {
        public ErrorCode()
        {
            
        }

        public static long NO_ERROR = 0;
        public static long NO_INTERNET = 10001;
        public static long ENDPOINT_ERROR = 10002;
        public static long SERIALIZATION_ERROR = 10003;
        public static long VERSION_ERROR = 2;


    }
}

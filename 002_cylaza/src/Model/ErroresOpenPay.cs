namespace cylaza.Model
{
    /// <summary>
    /// Error body of the payment gateway, carried in the exception message of a failed
    /// tokenization.
    /// </summary>
    public class ErroresOpenPay
    {
        public string category { get; set; }
        public string description { get; set; }
        public int http_code { get; set; }
        public int error_code { get; set; }
        public string request_id { get; set; }
    }
}

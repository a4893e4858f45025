/*
 * Error envelope with a status code, OK flag, result string and an error object. The error
 * object's fields are all strings and describe the exception type, message, line, raw text,
 * source, description and No.
 */
namespace cylaza.Model
{
    public class errorCylaza
    {
        public int ResponseEstatus { get; set; }
        public bool OK { get; set; }
        public error error { get; set; }
        public string resultado { get; set; }
    }
    public class error
    {
        public string TipoExcepcion { get; set; }
        public string Message { get; set; }
        public string LineaExcepcion { get; set; }
        public string ExcepcionPura { get; set; }
        public string Origen { get; set; }
        public string Descripcion { get; set; }
        public string No { get; set; }
    }
}

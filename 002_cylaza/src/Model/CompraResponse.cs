/*
 * Purchase result with a message, exception text, validity date and status, all held as strings.
 */
namespace cylaza.Model
{
    public class CompraResponse
    {

        public string Mensaje { get; set; }

        public string Excepcion { get; set; }

        public string FecVigencia { get; set; }

        public string Estatus { get; set; }
    }
}

/*
 * Response envelope for a fiscal-address query: status, time text and message, plus datos saying
 * whether invoicing is allowed and holding the fiscal data.
 */
namespace cylaza.Model
{
    public class ConsultaDireccionFiscalResponse
    {
        public bool estatus { get; set; }
        public string timeSpan { get; set; }
        public string mensaje { get; set; }
        public datosUsuario datos { get; set; }
    }

    public class datosUsuario
    {
        public bool banPermiteFactura { get; set; }
        public DatosFiscalesResponse datosFiscales { get; set; }
    }
}

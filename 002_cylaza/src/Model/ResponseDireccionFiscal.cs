/*
 * Status, time and message envelope whose datos holds a ListaColonias.
 */
namespace cylaza.Model
{
    public class ResponseDireccionFiscal
    {
        public bool estatus { get; set; }
        public string timeSpan { get; set; }
        public string mensaje { get; set; }
        public ListaColonias datos { get; set; }
    }
}

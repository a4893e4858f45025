/*
 * Envelope whose datos starts non-null as the nested Datos, which is a separate type from
 * Model.Datos and holds the regimenCFDI array.
 */
namespace cylaza.Model
{
    public class ResponseRegimenFiscal
    {
        public bool estatus { get; set; }
        public string timeSpan { get; set; }
        public string mensaje { get; set; }
        public Datos datos = new Datos();
        
        public class Datos
        {
            public RegimenFiscal[] regimenCFDI { get; set; }
        }
        
    }
}

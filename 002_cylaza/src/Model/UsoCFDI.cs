/*
 * CFDI use with id, key, description and use name; RegimenFiscal nests these.
 */
namespace cylaza.Model
{
    public class UsoCFDI
    {
        public int idUsoCFDI { get; set; }
        public string claveUsoCFDI { get; set; }
        public string descripcionRegimenFiscal { get; set; }
        public string usoCFDI { get; set; }
    }
}

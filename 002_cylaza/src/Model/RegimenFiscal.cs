/*
 * Tax regime with id, numeric key, description, and the CFDI uses nested under it.
 */
namespace cylaza.Model
{
    public class RegimenFiscal
    {
        public int idRegimenFiscal { get; set; }
        public int claveRegimenFiscal { get; set; }
        public string descripcionRegimenFiscal { get; set; }

        public UsoCFDI[] usoCFDI { get; set; }
    }
}

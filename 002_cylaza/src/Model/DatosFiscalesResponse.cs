/*
 * Tax data returned inside ConsultaDireccionFiscalResponse. It holds a name or company name with
 * surnames, the RFC, contact details, the person type, the fiscal regime and CFDI use each as key
 * plus description, the payment type and a full postal address. Every field is a string, including
 * the postal code and house numbers.
 */
namespace cylaza.Model
{
    public class DatosFiscalesResponse
    {
        public string nombreRazonSocial { get; set; }
        public string apPaterno { get; set; }
        public string apMaterno { get; set; }
        public string rfc { get; set; }
        public string correo { get; set; }
        public string telefono { get; set; }
        public string tipoPersona { get; set; }
        public string clvRegimenFiscal { get; set; }
        public string descRegimenFiscal { get; set; }
        public string clvUsoCFDI { get; set; }
        public string descUsoCFDI { get; set; }
        public string tipoPago { get; set; }
        public string calle { get; set; }
        public string numeroExterior { get; set; }
        public string numeroInterior { get; set; }
        public string colonia { get; set; }
        public string codigoPostal { get; set; }
        public string estado { get; set; }
        public string municipio { get; set; }
    }
}

/*
 * Defines tax-address payloads. DireccionFiscalInserta carries address, tax-regime, CFDI-use,
 * person-type and contact fields, and DireccionFiscalActualiza adds idMembresia on top of them.
 * DireccionFiscalMembresias pairs a list of membership strings with one such update address.
 */
namespace cylaza.Model
{
    public class DireccionFiscalActualiza : DireccionFiscalInserta
    {
        public int idMembresia { get; set; }
    }

    public class DireccionFiscalInserta
    {
        public string membresia { get; set; }
        public string codigoPostal { get; set; }
        public int idColonia { get; set; }
        public string calle { get; set; }
        public string numExterior { get; set; }
        public string numInterior { get; set; }
        public int idRegimenFiscal { get; set; }
        public int idUsoCFDI { get; set; }
        public int idTipoPersona { get; set; }
        public string rfc { get; set; }
        public string nombreRazonSocial { get; set; }
        public string apellidoPaterno { get; set; }
        public string apellidoMaterno { get; set; }
        public string email { get; set; }
        public string telefono { get; set; }
        public int idTipoPago { get; set; }
    }
    /// <summary>
    /// Holds one direccion for the whole membresias array, not one per entry.
    /// </summary>
    public class DireccionFiscalMembresias
    {
        public string[] membresias { get; set; }
        public DireccionFiscalActualiza direccion { get; set; }
    }
}

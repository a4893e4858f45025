/*
 * Envelope with status, time and message around one MembresiaDts.
 */
namespace cylaza.Model
{
    public class ResponseMembresiaFacturable
    {
        public bool estatus { get; set; }
        public string timeSpan { get; set; }
        public string mensaje { get; set; }
        public MembresiaDts datos { get; set; }
    }

    /// <summary>
    /// States whether invoicing is allowed for a membership id and names its titular.
    /// </summary>
    public class MembresiaDts 
    {
        public bool banPermiteFactura { get; set; }
        public int idMembresia { get; set; }
        public string titular { get; set; }
    }
}

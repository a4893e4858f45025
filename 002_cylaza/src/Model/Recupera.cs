/*
 * Recovery payload with email, code, membership id and PinMem.
 */
namespace cylaza.Model
{
    public class Recupera
    {
        public string Email { get; set; }
        public string Codigo { get; set; }
        public int idMembresia { get; set; }
        public string PinMem { get; set; }
    }
}

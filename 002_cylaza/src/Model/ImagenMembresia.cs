/*
 * Pairs a name with front and back image bytes for a membership.
 */
namespace cylaza.Model
{
    public class ImagenMembresia
    {
        public string Nombre { get; set; }
        public byte[] MembresiaFrente { get; set; }
        public byte[] MembresiaReverso { get; set; }
    }
}

/*
 * Data holder pairing an integer id and name with a price and type.
 */
namespace cylaza.Model
{
    public class Asesor
    {
        public int fiAsesor { get; set; }

        public string fcAsesor { get; set; }

        public double fnPrecio { get; set; }

        public string fcTipo { get; set; }
    }
}

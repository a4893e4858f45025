/*
 * Pairs an integer idColonia with the colonia name text.
 */
namespace cylaza.Model
{
    public class Colonia
    {
        public int idColonia { get; set; }
        public string colonia { get; set; }
    }
}

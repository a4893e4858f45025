/*
 * Benefit entry made of an integer id, a name and a description.
 */
namespace cylaza.Model
{
    public class Beneficio
    {
        public int ID_Beneficio { get; set; }
        public string nomBeneficio { get; set; }
        public string dscBeneficio { get; set; }
    }
}

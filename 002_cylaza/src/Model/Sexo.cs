/*
 * Sex option with id and name.
 */
namespace cylaza.Model
{
    public class Sexo
    {
        public int ID_SEXO { get; set; }
        public string SEXO { get; set; }
    }
}

/*
 * Relationship option with id and name; the two-argument constructor sets both, and the
 * parameterless one leaves defaults.
 */
namespace cylaza.Model
{
    public class Parentesco
    {
        public Parentesco() { }
        public Parentesco(int Id_parentesco, string Nombre)
        {
            ID_PARENTESCO = Id_parentesco;
            NOMBRE = Nombre;
        }
        public int ID_PARENTESCO { get; set; }
        public string NOMBRE { get; set; }
    }
}

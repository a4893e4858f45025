/*
 * Gender option with id and name; the two-argument constructor sets both, and the parameterless
 * one leaves defaults.
 */
namespace cylaza.Model
{
    public class Genero
    {
        public Genero()
        {
        }

        public Genero(int Id_Genero, string Nombre) {
            ID_GENERO = Id_Genero;
            NOMBRE = Nombre;
        }
        public int ID_GENERO { get; set; }
        public string NOMBRE { get; set; }
    }
}

/*
 * State with id, name and its array of Municipio entries.
 */
namespace cylaza.Model
{
    public class Estado
    {
        public int ID_ESTADO { get; set; }
        public string ESTADO { get; set; }
        public Municipio[] Municipios { get; set; }
    }
}

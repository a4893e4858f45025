/*
 * Groups a municipality and state name with their Colonia array, returned as
 * ResponseDireccionFiscal.datos.
 */
namespace cylaza.Model
{
    public class ListaColonias
    {
        public string Municipio { get; set; }
        public string Estado { get; set; }
        public Colonia[] Colonias { get; set; }
    }
}

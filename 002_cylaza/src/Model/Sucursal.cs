/*
 * Lightweight branch record: id, distance, provider type, name, and Lat and Lon coordinates.
 */
namespace cylaza.Model
{
    public class Sucursal
    {
        public int ID_SUCURSAL { get; set; }
        public double DISTANCIA { get; set; }
        public int TipoProveedor { get; set; }
        public string nombre_sucursal { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
    }
}

/*
 * Specialty with id, name and a discount string; DetalleSucursal reads these.
 */
namespace cylaza.Model
{
    public class Especialidad
    {
        public int ID_ESPECIALIDAD { get; set; }
        public string ESPECIALIDAD { get; set; }
        public string DESCUENTO { get; set; }
    }
}

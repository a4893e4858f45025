/*
 * Search outcome handed over on navigation: affiliation code, branches found, manual-search flag.
 */
namespace cylaza.Model
{
    public class BusquedaDTO
    {
        public int Afiliacion { get; set; }
        public DetalleSucursal[] Sucursales { get; set; }
        public bool BusquedaManual { get; set; }
    }
}

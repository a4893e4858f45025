/*
 * Provider type with id and name.
 */
namespace cylaza.Model
{
    public class TipoProveedor
    {
        public int ID_TIPOPROVEEDOR { get; set; }
        public string TIPO_PROVEEDOR { get; set; }
    }
}

/*
 * Groups catalog arrays of states, provider types and banks into one object.
 */
namespace cylaza.Model
{
    public class Catalogos
    {
        public Estado[] Estados { get; set;}

        public TipoProveedor[] Proveedor { get; set; }

        public Banco[] Banco { get; set; }
    }
}

/*
 * Wraps the per-membership EstatusCompra results of a purchase.
 */
namespace cylaza.Model
{
    public class ResponseCylazaMembresia
    {
        public EstatusCompra[] EstatusCompras { get; set; }
    }
}

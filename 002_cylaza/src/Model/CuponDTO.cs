/*
 * Carries only a coupon id as the integer IdCupon.
 */
namespace cylaza.Model
{
    public class CuponDTO
    {
        public int IdCupon { get; set; }
    }
}

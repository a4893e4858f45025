/*
 * Saved-coupon record holding the used-coupon id, its code text and the code id.
 */
namespace cylaza.Model
{
    public class CuponGuardado
    {
        public int Id_Cupon_Utilizado { get; set; }
        public string Codigo { get; set; }
        public int id_codigoCupon { get; set; }
    }
}

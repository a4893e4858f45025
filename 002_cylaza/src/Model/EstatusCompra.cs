/*
 * Reports the outcome of one membership purchase: folio, membership, holder, validity, email,
 * order, status and payment reference. All are strings except the integer idError, and
 * ResponseCylazaMembresia returns an array of these.
 */
namespace cylaza.Model
{
    public class EstatusCompra
    {
        public string folioseguimiento { get; set; }
        public string membresia { get; set; }
        public string estatusCompra { get; set; }
        public string NombreTitular { get; set; }
        public string FechVigencia { get; set; }
        public string correo { get; set; }
        public int idError { get; set; }
        public string order_id { get; set; }
        public string status { get; set; }
        public string ReferenciaOpenPay { get; set; }
        public string Pago { get; set; }
    }
}

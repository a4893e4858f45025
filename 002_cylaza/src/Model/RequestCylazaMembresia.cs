/*
 * Purchase request combining one payment body, an array of new memberships, the application id,
 * and renewal and free-purchase flags.
 */
namespace cylaza.Model
{
    public class RequestCylazaMembresia
    {
        public Parametros openpayPago { get; set; }
        public MembresiaNew[] datosmembresia { get; set; }
        public int idAplicacion { get; set; }
        public bool EsRenovacion { get; set; }
        public bool EsCompraGratis { get; set; }
    }
}

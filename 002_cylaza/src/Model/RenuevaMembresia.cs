/*
 * Renewal payload with a string membership id, sales program, price and both receipt types.
 */
namespace cylaza.Model
{
    public class RenuevaMembresia
    {
        public string ID_MEMBRESIA { get; set; }
        public int IdProgramaVenta { get; set; }
        public double PRECIO { get; set; }
        public Recibo RECIBO { get; set; }
        public ReciboTienda RECIBO_TIENDA { get; set; }
    }
}

/*
 * Store-payment receipt; unlike EstatusCompra, its validity date is a DateTime and Pago is a
 * double.
 */
using System;

namespace cylaza.Model
{
    public class ReciboTienda
    {
        public string status { get; set; }
        public string order_id { get; set; }
        public DateTime Fecha_Vigencia { get; set; }
        public string ReferenciaOpenPay { get; set; }
        public double Pago { get; set; }
    }
}

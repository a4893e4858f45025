/*
 * Defines payment data. PagoDTO gathers product, quantity, msi, adviser, buyer identity, contact,
 * PIN and token fields. PagoResponse, CardData and PaymentMethod describe a charge result and its
 * card or payment-method details, and Parametros is the request body RequestCylazaMembresia
 * carries as openpayPago. Money uses different types: PRECIO is double, amount is decimal in
 * PagoDTO and Parametros, and amount is double in PagoResponse.
 */
using System.Runtime.CompilerServices;

namespace cylaza.Model
{
    public class PagoDTO
    {
        public string NOMBRE { get; set; }
        public int ID { get; set; }
        public string IMAGEN { get; set; }
        public double PRECIO { get; set; }
        public int Producto { get; set; }
        public int TV { get; set; }
        public int NV { get; set; }
        public Beneficio[] BENEFICIOS { get; set; }

        public int cantidad { get; set; }
        public int msi { get; set; }
        public string ClaveAsesor { get; set; }
        public int IdProgramaVenta { get; set; }
        public int IdMembresia { get; set; }

        /// <summary>
        /// Converting PRECIO, a double, to this decimal needs an explicit cast.
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// Empty has no members, so strike can only be null or a memberless instance.
        /// </summary>
        public Empty strike { get; set; }

        public string deviceDataId { get; set; }
        public string Name { get; set; }
        public string last_name { get; set; }
        public string last_name_mom { get; set; }
        public string fecNac { get; set; }
        public string gen { get; set; }
        public string email { get; set; }
        public string cemail { get; set; }
        public string lada { get; set; }
        public string phone_number { get; set; }
        public string pin { get; set; }
        public string cpin { get; set; }
        public string TokenId { get; set; }
    }

    /// <summary>
    /// Has no members; PagoDTO.strike is its one use among these models.
    /// </summary>
    public class Empty { }
    /// <summary>
    /// Charge result with status, amount, dates, error message and ids. creation_date stays a
    /// string, and card and payment_method hold nested details.
    /// </summary>
    public class PagoResponse
    {
        public string refund { get; set; }
        public PaymentMethod payment_method { get; set; }
        public string card_points { get; set; }
        public string exchange_rate { get; set; }
        public string metadata { get; set; }
        public string creation_date { get; set; }
        public double amount { get; set; }
        public string status { get; set; }
        public string description { get; set; }
        public string transaction_type { get; set; }
        public string operation_type { get; set; }
        public string method { get; set; }
        public string error_message { get; set; }
        public CardData card { get; set; }
        public string bank_account { get; set; }
        public string authorization { get; set; }
        public string order_id { get; set; }
        public string customer_id { get; set; }
        public bool conciliated { get; set; }
        public string id { get; set; }
    }

    /// <summary>
    /// Card details on a charge. Expiration month, year and card number are strings, so leading
    /// zeros survive.
    /// </summary>
    public class CardData {
        public string creation_date { get; set; }
        public string bank_name { get; set; }
        public bool allows_payouts { get; set; }
        public string holder_name { get; set; }
        public string expiration_month { get; set; }
        public string expiration_year { get; set; }
        public string card_number { get; set; }
        public string brand { get; set; }
        public bool allows_charges { get; set; }
        public string bank_code { get; set; }
        public string type { get; set; }
        public bool points_card { get; set; }
        public string points_type { get; set; }
        public string id { get; set; }
    }

    /// <summary>
    /// Payment-method details: bank data, references, barcode URLs, and bitcoin address, URI and
    /// amount fields.
    /// </summary>
    public class PaymentMethod
    {
        public string type { get; set; }
        public string bank { get; set; }
        public string clabe { get; set; }
        public string name { get; set; }
        public string reference { get; set; }
        public string walmart_reference { get; set; }
        public string barcode_url { get; set; }
        public string barcode_walmart_url { get; set; }
        public string payment_address { get; set; }
        public string payment_url_bip21 { get; set; }
        public double amount_bitcoins { get; set; }
        public string exchange_rate { get; set; }
    }

    public class Parametros
    {
        public string name { get; set; }
        public string last_name { get; set; }
        /// <summary>
        /// A long holds ten digits easily, but it cannot keep leading zeros or characters such as
        /// '+'.
        /// </summary>
        public long phone_number { get; set; }
        public string email { get; set; }
        public decimal amount { get; set; }
        public string deviceDataId { get; set; }
        public string TokenId { get; set; }
        public int msi { get; set; }
        public string description { get; set; }
        public bool produccion { get; set; }
        public string metodo { get; set; }
    }
}

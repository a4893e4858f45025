/*
 * Bank entry with a nullable numeric code and a display name.
 */
namespace cylaza.Model
{
    public class Banco
    {
        public int? FcCodigo { get; set; }

        public string FcBanco { get; set; }
    }
}

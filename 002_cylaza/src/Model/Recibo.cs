/*
 * Card receipt values held as public fields, not properties.
 */
namespace cylaza.Model
{
    public class Recibo
    {
        public string Status;
        public string CardId;
        public string Authorization;
        public string IdTrans;

    }
}

/*
 * Account and PIN with an isSucces flag.
 */
namespace cylaza.Model
{
    public class Usuario
    {
        public string cuenta { get; set; }
        public string pin { get; set; }
        public bool isSucces { get; set; }
    }
}

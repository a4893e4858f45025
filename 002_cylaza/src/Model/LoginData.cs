/*
 * Login payload with email, PIN, membership and application id. Here idSocio is a long, while
 * Membresia.idSocio is an int.
 */
namespace cylaza.Model
{
    public class LoginData
    {
        public string Email { get; set; }
        public string Pin { get; set; }
        public string Membresia { get; set; }
        public long idSocio { get; set; }
        public int idAplicacion { get; set; }
    }
}

/*
 * Reply carrying a message string and a boolean error flag.
 */
namespace cylaza.Model
{
    public class OrquestadorResponse
    {
        public string mensaje { get; set; }
        public bool error { get; set; }
    }
}

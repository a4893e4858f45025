/*
 * Says whether a membership, given by number and id, can be invoiced, and names its holder.
 */
namespace cylaza.Model
{
    public class MembresiaFacturable
    {
        public string membresia { get; set; }
        public bool isFacturable { get; set; }
        public int idMembresia { get; set; }
        public string titular { get; set; }
    }
}

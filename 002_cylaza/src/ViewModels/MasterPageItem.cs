/*
 * Holds plain settable properties: a title, an icon source, an action string and five boolean
 * flags, with no logic of its own.
 */
namespace cylaza.ViewModels
{
    public class MasterPageItem
    {
        public string Title { get; set; }

        public string IconSource { get; set; }
        public string Action { get; set; }
        public bool Header { get; set; }
        public bool Header1 { get; set; }
        public bool Detail { get; set; }
        public bool Secured { get; set; }
    }
}

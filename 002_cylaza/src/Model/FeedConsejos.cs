/*
 * One feed item with title, link, description, publication date and guid, all kept as plain
 * strings.
 */
namespace cylaza.Model
{
    public class FeedConsejos
    {
        public string title { get; set; }
        public string link { get; set; }
        public string description { get; set; }
        public string pubdate { get; set; }
        public string guid { get; set; }
    }
}

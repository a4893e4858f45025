using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using cylaza.Model;

namespace cylaza.Parser
{
    /// <summary>
    /// Reads the &lt;item&gt; elements of an RSS feed into FeedConsejos; a missing element is null.
    /// </summary>
    public class FeedItemParser
    {
        public List<FeedConsejos> ParseFeed(string feed)
        {
            return XDocument.Parse(feed).Descendants("item").Select(item => new FeedConsejos
            {
                title = (string)item.Element("title"),
                link = (string)item.Element("link"),
                description = (string)item.Element("description"),
                pubdate = (string)item.Element("pubDate"),
                guid = (string)item.Element("guid")
            }).ToList();
        }
    }
}

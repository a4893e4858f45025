using cylaza.Parser;
using Xunit;

namespace cylaza.Tests.App
{
    public class FeedItemParserTests
    {
        [Fact]
        public void Each_item_of_the_feed_becomes_a_tip_and_a_missing_element_stays_null()
        {
            var rss = "<rss><channel><title>Consejos</title>" +
                      "<item><title>Hidratación</title><link>http://127.0.0.1/a</link><description>Agua</description><pubDate>Mon, 14 Dec 2026</pubDate><guid>http://127.0.0.1/a</guid></item>" +
                      "<item><title>Sueño</title><link>http://127.0.0.1/b</link></item>" +
                      "</channel></rss>";

            var consejos = new FeedItemParser().ParseFeed(rss);

            Assert.Equal(2, consejos.Count);
            Assert.Equal("Hidratación", consejos[0].title);
            Assert.Equal("Mon, 14 Dec 2026", consejos[0].pubdate);
            Assert.Equal("http://127.0.0.1/a", consejos[0].guid);
            Assert.Equal("Sueño", consejos[1].title);
            Assert.Null(consejos[1].guid);
        }
    }
}

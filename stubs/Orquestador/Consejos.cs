// Part of the orchestration-server stand-in: the health tips feed (the app's ConsejosFeed), an RSS
// document built from the seed's tips, newest first; each item's guid is the article's address.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Xml.Linq;

public partial class Program
{
    static string ConsejosRss() => new XDocument(new XElement("rss", new XAttribute("version", "2.0"),
        new XElement("channel",
            new XElement("title", "Consejos de Salud CYLAZA"),
            new XElement("link", "https://www.cylaza.example/consejos"),
            new XElement("description", "Consejos de salud para los socios CYLAZA"),
            Estado["consejos"]!.AsArray().OfType<JsonObject>()
                .Select(c => (c, fecha: DateTime.ParseExact(Texto(c["fecha"]), "yyyy-MM-dd", CultureInfo.InvariantCulture)))
                .OrderByDescending(t => t.fecha)
                .Select(t => new XElement("item",
                    new XElement("title", Texto(t.c["titulo"])),
                    new XElement("link", Texto(t.c["url"])),
                    new XElement("description", Texto(t.c["descripcion"])),
                    new XElement("pubDate", t.fecha.ToString("r", CultureInfo.InvariantCulture)),
                    new XElement("guid", Texto(t.c["url"]))))))).ToString();
}

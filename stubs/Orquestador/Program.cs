// Stands in for the orchestration server (ServicioOrquesta) the app talks to: one POST endpoint
// that runs the named operation on in-memory state loaded from seed/*.json, plus the version document,
// the tips feed and the membership card images. Listens on http://127.0.0.1:5180 unless --urls says otherwise.
using System.Text.Json.Nodes;

var servidor = Program.Inicia(args);
servidor.WaitForShutdown();

record Peticion(string parametros, string api, string endpoint);

/// <summary>Marks a handler of the orchestrator: the endpoint is the method's name.</summary>
[AttributeUsage(AttributeTargets.Method)]
class OperacionAttribute : Attribute { }

class FallaOrquestador(int no, string descripcion) : Exception(descripcion)
{
    public int No => no;
}

public partial class Program
{
    /// <summary>Starts the server with the seed's state (fresh each start); tests host it in their own process.</summary>
    public static WebApplication Inicia(params string[] args)
    {
        // Cada área trae su parte de los datos semilla en seed/<área>.json.
        Estado = new JsonObject();
        Caidos.Clear();
        foreach (var archivo in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "seed"), "*.json"))
            foreach (var parte in JsonNode.Parse(File.ReadAllText(archivo))!.AsObject().ToList())
                Estado[parte.Key] = parte.Value!.DeepClone();
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();

        app.MapPost("/ServicioOrquesta/api/Orquestador", (Peticion peticion, HttpRequest request) =>
        {
            lock (Estado)
            {
                UrlBase = $"{request.Scheme}://{request.Host}";
                if (peticion.endpoint != null && Caidos.Contains(peticion.endpoint))
                    return Results.Content("<html><body>Servicio en mantenimiento</body></html>", "text/html");
                try
                {
                    if (peticion.endpoint == null || !Endpoints.TryGetValue(peticion.endpoint, out var operacion))
                        throw Falla(404, $"El endpoint '{peticion.endpoint}' no existe en el orquestador");
                    var parametros = JsonNode.Parse(string.IsNullOrEmpty(peticion.parametros) ? "{}" : peticion.parametros) as JsonObject ?? new JsonObject();
                    return Results.Json(new { mensaje = operacion(parametros), error = false });
                }
                catch (FallaOrquestador f)
                {
                    var documento = new { ResponseEstatus = 400, OK = false, error = new { No = f.No.ToString(), Descripcion = f.Message, f.Message } };
                    return Results.Json(new { mensaje = System.Text.Json.JsonSerializer.Serialize(documento), error = true });
                }
            }
        });
        app.MapGet("/version", () => Results.Text(Estado["version"]!.ToJsonString(), "application/json"));
        app.MapGet("/consejos.rss", () => Results.Text(ConsejosRss(), "application/rss+xml; charset=utf-8"));
        // Imagen de tarjeta (frente y reverso): un PNG blanco de 1x1 (escala de grises).
        app.MapGet("/tarjetas/{nombre}", () => Results.File(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="), "image/png"));

        app.Urls.Add(builder.Configuration["urls"] ?? "http://127.0.0.1:5180");
        app.Start();
        return app;
    }

    // Operaciones por nombre de endpoint: los métodos [Operacion] de cada área (un archivo por área).
    static readonly Dictionary<string, Func<JsonObject, string>> Endpoints = typeof(Program)
        .GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
        .Where(m => m.IsDefined(typeof(OperacionAttribute), false))
        .ToDictionary(m => m.Name, m => m.CreateDelegate<Func<JsonObject, string>>());

    static JsonObject Estado;

    /// <summary>
    /// Endpoints a test has taken down (lock Estado to change it): a gateway answers them with its own
    /// HTML page, which is no orchestrator reply. Only a test's own call fills it; each start empties it.
    /// </summary>
    public static readonly HashSet<string> Caidos = new();
    static string UrlBase = "";

    static FallaOrquestador Falla(int no, string descripcion) => new(no, descripcion);
    static string Texto(JsonNode n) => n?.ToString() ?? "";
    static int Entero(JsonNode n) => int.TryParse(Texto(n), out var i) ? i : 0;
    static bool Igual(string a, string b) => string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
}

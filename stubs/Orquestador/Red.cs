// Part of the orchestration-server stand-in: the medical network (states and municipalities,
// specialties, providers and their branches with coordinates), its searches (near a point, by
// filters, by words) and the branch documents. Distances are in km, nearest first.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

public partial class Program
{
    static JsonObject Red => Estado["red"]!.AsObject();
    static IEnumerable<(JsonObject p, JsonObject s)> Sucursales => Red["proveedores"]!.AsArray().OfType<JsonObject>()
        .SelectMany(p => p["sucursales"]!.AsArray().OfType<JsonObject>().Select(s => (p, s)));
    static double Numero(JsonNode n) => double.TryParse(Texto(n), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

    static double Distancia(double lat, double lon, JsonObject s)
    {
        double r(double g) => g * Math.PI / 180;
        double dLat = r(Numero(s["Lat"]) - lat), dLon = r(Numero(s["Lon"]) - lon);
        var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(r(lat)) * Math.Cos(r(Numero(s["Lat"]))) * Math.Pow(Math.Sin(dLon / 2), 2);
        return Math.Round(6371 * 2 * Math.Asin(Math.Sqrt(a)), 3);
    }

    // Un 0 no filtra (es el "Todos" de la app).
    static IEnumerable<(JsonObject p, JsonObject s)> Filtra(int estado, int municipio, int tipo, int especialidad, int afiliacion) => Sucursales.Where(x =>
        (estado == 0 || Entero(x.s["ID_ESTADO"]) == estado) && (municipio == 0 || Entero(x.s["ID_MUNICIPIO"]) == municipio)
        && (tipo == 0 || Entero(x.p["idTipoProveedor"]) == tipo) && Entero(x.p["Afiliacion"]) == afiliacion
        && (especialidad == 0 || x.s["ESPECIALIDADES"]!.AsArray().Any(e => Entero(e!["ID_ESPECIALIDAD"]) == especialidad)));

    static JsonObject[] Especialidades(JsonObject s) => s["ESPECIALIDADES"]!.AsArray().Select(e => new JsonObject
    {
        ["ID_ESPECIALIDAD"] = Entero(e!["ID_ESPECIALIDAD"]), ["DESCUENTO"] = Texto(e["DESCUENTO"]),
        ["ESPECIALIDAD"] = Texto(Red["especialidades"]!.AsArray().First(c => Entero(c!["ID_ESPECIALIDAD"]) == Entero(e["ID_ESPECIALIDAD"]))!["ESPECIALIDAD"]),
    }).ToArray();

    // La sucursal como la lee el modelo DetalleSucursal; en DIRECCION, EJEX es la longitud y EJEY la latitud.
    static JsonNode Ficha((JsonObject p, JsonObject s) x, double lat, double lon)
    {
        var estado = Red["estados"]!.AsArray().First(e => Entero(e!["ID_ESTADO"]) == Entero(x.s["ID_ESTADO"]))!;
        var municipio = estado["Municipios"]!.AsArray().First(m => Entero(m!["ID_MUNICIPIO"]) == Entero(x.s["ID_MUNICIPIO"]))!;
        return new JsonObject
        {
            ["ID_SUCURSAL"] = Entero(x.s["ID_SUCURSAL"]), ["ID_PROVEEDOR"] = Entero(x.p["ID_PROVEEDOR"]),
            ["NOMBRE_SUCURSAL"] = Texto(x.s["NOMBRE_SUCURSAL"]), ["NOMBRE_RAZONSOCIAL"] = Texto(x.p["NOMBRE_RAZONSOCIAL"]),
            ["DISTANCIA"] = Distancia(lat, lon, x.s), ["idTipoProveedor"] = Entero(x.p["idTipoProveedor"]),
            ["Afiliacion"] = Entero(x.p["Afiliacion"]), ["CALIFICACION"] = Entero(x.p["CALIFICACION"]),
            ["DIRECCION"] = new JsonArray(new JsonObject
            {
                ["ID_SUCURSAL"] = Entero(x.s["ID_SUCURSAL"]), ["CALLE"] = Texto(x.s["CALLE"]), ["CP"] = Texto(x.s["CP"]),
                ["ID_ESTADO"] = Entero(estado["ID_ESTADO"]), ["ESTADO"] = Texto(estado["ESTADO"]),
                ["ID_MUNICIPIO"] = Entero(municipio["ID_MUNICIPIO"]), ["MUNICIPIO"] = Texto(municipio["MUNICIPIO"]),
                ["EJEX"] = Numero(x.s["Lon"]), ["EJEY"] = Numero(x.s["Lat"]), ["HORARIO"] = Texto(x.s["HORARIO"]),
            }),
            ["MEDIOS_COMUNICACION"] = new JsonArray(x.s["TELEFONOS"]!.AsArray().Select(t => (JsonNode)new JsonObject { ["ID_TIPOC"] = 1, ["MEDIO"] = Texto(t) }).ToArray()),
            ["ESPECIALIDADES"] = new JsonArray(Especialidades(x.s)),
            ["ListaEspecialidades"] = new JsonArray(Especialidades(x.s)),
        };
    }

    static JsonArray Fichas(IEnumerable<(JsonObject p, JsonObject s)> sucursales, double lat, double lon) =>
        new(sucursales.OrderBy(x => Distancia(lat, lon, x.s)).Select(x => Ficha(x, lat, lon)).ToArray());

    [Operacion]
    static string ObtenCatalogos(JsonObject p) => new JsonArray(new JsonObject { ["Estados"] = Red["estados"]!.DeepClone() }).ToJsonString();

    // Las especialidades que ofrecen las sucursales del estado y municipio; idTipo 1 es la red de salud y 2 TDConsentido.
    [Operacion]
    static string CargaEspecialidades(JsonObject p) => new JsonArray(Filtra(Entero(p["idEstado"]), Entero(p["idMunicipio"]), 0, 0, Entero(p["idTipo"]) == 2 ? 4 : 7)
        .SelectMany(x => Especialidades(x.s)).DistinctBy(e => Entero(e["ID_ESPECIALIDAD"])).OrderBy(e => Texto(e["ESPECIALIDAD"]))
        .Select(e => { e.Remove("DESCUENTO"); return (JsonNode)e; }).ToArray()).ToJsonString();

    // Para el mapa: las sucursales a 30 km o menos del punto. valTDC va como lo manda su llamador
    // (HelperMaps): 1 con la red de salud, 0 con TDConsentido.
    [Operacion]
    static string BuscaProveedores(JsonObject p)
    {
        double lat = Numero(p["Latitud"]), lon = Numero(p["Longitud"]);
        return new JsonArray(Filtra(Entero(p["id_Estado"]), Entero(p["id_Municipio"]), Entero(p["id_Tipo"]), Entero(p["id_Especialidad"]), Entero(p["valTDC"]) == 1 ? 7 : 4)
            .Where(x => Distancia(lat, lon, x.s) <= 30).OrderBy(x => Distancia(lat, lon, x.s)).Select(x => (JsonNode)new JsonObject
            {
                ["nombre_sucursal"] = Texto(x.s["NOMBRE_SUCURSAL"]), ["ID_SUCURSAL"] = Entero(x.s["ID_SUCURSAL"]), ["DISTANCIA"] = Distancia(lat, lon, x.s),
                ["TipoProveedor"] = Entero(x.p["idTipoProveedor"]), ["Lat"] = Numero(x.s["Lat"]), ["Lon"] = Numero(x.s["Lon"]),
            }).ToArray()).ToJsonString();
    }

    // Sin resultados, mensaje va vacío (null): el buscador lo dice así.
    [Operacion]
    static string BuscaProveedoresManual(JsonObject p)
    {
        var halladas = Filtra(Entero(p["idEstado"]), Entero(p["idMunicipio"]), 0, Entero(p["idEspecialidad"]), Entero(p["idAfiliacion"])).ToList();
        return halladas.Count == 0 ? null : Fichas(halladas, Numero(p["Latitud"]), Numero(p["Longitud"])).ToJsonString();
    }

    // Cada palabra debe estar en el nombre de la sucursal o del proveedor o en sus especialidades (sin acentos ni mayúsculas).
    // Sin resultados, mensaje va vacío (null), como en la búsqueda manual.
    [Operacion]
    static string BuscaProveedoresPalabra(JsonObject p)
    {
        static string Llano(string t) => new string(t.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();
        var palabras = Llano(Texto(p["palabra"])).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var halladas = Filtra(0, 0, 0, 0, Entero(p["idAfiliacion"])).Where(x => palabras.All(Llano(Texto(x.s["NOMBRE_SUCURSAL"]) + " " + Texto(x.p["NOMBRE_RAZONSOCIAL"]) + " "
            + string.Join(" ", Especialidades(x.s).Select(e => Texto(e["ESPECIALIDAD"])))).Contains)).ToList();
        return halladas.Count == 0 ? null : Fichas(halladas, Numero(p["Latitud"]), Numero(p["Longitud"])).ToJsonString();
    }

    // Las sucursales pedidas, en su orden. Todos los llamadores mandan la latitud del teléfono en
    // EJEX y la longitud en EJEY (al revés que en DIRECCION), y así se leen.
    static string Detalle(JsonObject p)
    {
        var ids = p["ListadoSucursales"]!.AsArray().Select(Entero).ToList();
        return new JsonArray(ids.SelectMany(id => Sucursales.Where(x => Entero(x.s["ID_SUCURSAL"]) == id)).Select(x => Ficha(x, Numero(p["EJEX"]), Numero(p["EJEY"]))).ToArray()).ToJsonString();
    }

    [Operacion]
    static string DetalleSucursales(JsonObject p) => Detalle(p);

    [Operacion]
    static string DetalleAvanzadoSucursales(JsonObject p) => Detalle(p);

    [Operacion]
    static string DetalleSucursalesSAR(JsonObject p) => Detalle(p);
}

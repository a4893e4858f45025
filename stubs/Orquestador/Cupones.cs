// Part of the orchestration-server stand-in: coupons (featured, limited offers, per branch, their
// documents for a membership) and the member's saved coupons (save, list, redeem, delete, rate).
using System.Globalization;
using System.Text.Json.Nodes;

public partial class Program
{
    static IEnumerable<JsonObject> Cupones => Estado["cupones"]!.AsArray().OfType<JsonObject>();
    static JsonArray Guardados => Estado["cuponesGuardados"]!.AsArray();
    static JsonObject CuponPorId(int id) => Cupones.FirstOrDefault(c => Entero(c["Id_Cupon"]) == id) ?? throw Falla(301, "El cupón no existe");
    static JsonObject GuardadoPorId(int id) => Guardados.OfType<JsonObject>().FirstOrDefault(g => Entero(g["idCuponUtilizado"]) == id)
        ?? throw Falla(302, "El cupón guardado no existe");
    static bool Vencido(JsonObject c) => DateTime.Parse(Texto(c["fecha_vigencia"]), CultureInfo.InvariantCulture) < DateTime.Today;
    static bool Generales(JsonObject c) => Texto(c["Clasificacion"]) == "Limitados generales";
    static bool Vigente(JsonObject c) => !Vencido(c) && (!Generales(c) || Entero(c["existencia"]) > 0);
    static int Afiliacion(JsonObject p) => Entero(p["valTDC"]) == 1 ? 4 : 7;

    // Lo que queda: la existencia general, o lo que le falta a la membresía para su límite.
    static int Quedan(JsonObject c, int idMembresia) => Generales(c) ? Entero(c["existencia"])
        : Texto(c["Clasificacion"]) == "Limitado por membresía"
            ? Entero(c["limite"]) - Guardados.Count(g => Entero(g!["Id_Cupon"]) == Entero(c["Id_Cupon"]) && Entero(g["idMembresia"]) == idMembresia)
            : 0;

    // El cupón como lo lee el modelo Cupon de la app, con lo disponible para la membresía.
    static JsonObject DocumentoCupon(JsonObject c, int idMembresia)
    {
        var d = c.DeepClone().AsObject();
        d["Cupones_Membresia"] = Quedan(c, idMembresia);
        return d;
    }

    static string Ids(Func<JsonObject, bool> filtro, int idEstado) => new JsonArray(Cupones
        .Where(c => Vigente(c) && (idEstado == 0 || Entero(c["ID_ESTADO"]) == idEstado) && filtro(c))
        .Select(c => (JsonNode)new JsonObject { ["IdCupon"] = Entero(c["Id_Cupon"]) }).ToArray()).ToJsonString();

    // Ids de los destacados vigentes del estado (0: todos), de salud (valTDC 0) o TDC (1).
    [Operacion]
    static string CuponesDestacados(JsonObject p) => Ids(c => Texto(c["destacado"]) == "true" && Entero(c["idAfiliacion"]) == Afiliacion(p), Entero(p["idEstado"]));

    // Ids de las ofertas limitadas vigentes y con existencia del estado y la afiliación.
    [Operacion]
    static string CuponesOferta(JsonObject p) => Ids(c => Texto(c["oferta"]) == "true" && Entero(c["idAfiliacion"]) == Entero(p["idAfiliacion"]), Entero(p["idEstado"]));

    [Operacion]
    static string CuponesSucursal(JsonObject p) => new JsonArray(Cupones
        .Where(c => Vigente(c) && Entero(c["idProveedor"]) == Entero(p["idProveedor"]) && Entero(c["idSucursal"]) == Entero(p["idSucursal"]) && Entero(c["idAfiliacion"]) == Afiliacion(p))
        .Select(c => (JsonNode)DocumentoCupon(c, Entero(p["idMembresia"]))).ToArray()).ToJsonString();

    [Operacion]
    static string DetalleCupones(JsonObject p) => new JsonArray(p["ListadoCupones"]!.AsArray()
        .Select(id => (JsonNode)DocumentoCupon(CuponPorId(Entero(id)), Entero(p["idMembresia"]))).ToArray()).ToJsonString();

    // Guarda el cupón para el socio con un código nuevo; descuenta la existencia de los limitados generales.
    [Operacion]
    static string GuardaCupon(JsonObject p)
    {
        int idMembresia = Entero(p["idMembresia"]), idSocio = Entero(p["idSocio"]);
        if (Entero(PorId(idMembresia)["idSocio"]) != idSocio)
            throw Falla(303, "El socio no pertenece a la membresía");
        var c = CuponPorId(Entero(p["idCupon"]));
        if (!Vigente(c))
            throw Falla(304, "El cupón ya no está disponible");
        if (Texto(c["Clasificacion"]) == "Limitado por membresía" && Quedan(c, idMembresia) <= 0)
            throw Falla(305, "Ya no tienes cupones disponibles de esta promoción");
        if (Guardados.Any(g => Entero(g!["Id_Cupon"]) == Entero(c["Id_Cupon"]) && Entero(g["idSocio"]) == idSocio && Texto(g["Cajeado"]) != "CANJEADO"))
            throw Falla(306, "Ya tienes este cupón guardado");
        if (Generales(c)) c["existencia"] = Entero(c["existencia"]) - 1;
        int id = Guardados.Select(g => Entero(g!["idCuponUtilizado"])).DefaultIfEmpty(7000).Max() + 1;
        int idCodigo = Guardados.Select(g => Entero(g!["IdCodigoCupon"])).DefaultIfEmpty(9000).Max() + 1;
        var codigo = Random.Shared.Next(10000, 100000).ToString();
        Guardados.Add(new JsonObject
        {
            ["idCuponUtilizado"] = id, ["IdCodigoCupon"] = idCodigo, ["Codigo"] = codigo, ["Id_Cupon"] = Entero(c["Id_Cupon"]),
            ["idMembresia"] = idMembresia, ["idSocio"] = idSocio, ["Cajeado"] = "NO CANJEADO", ["Calificado"] = 0,
            ["FechaCanje"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), ["Comentario"] = "",
        });
        return new JsonObject { ["Id_Cupon_Utilizado"] = id, ["Codigo"] = codigo, ["id_codigoCupon"] = idCodigo }.ToJsonString();
    }

    // Los cupones guardados del socio, cada uno con su código y su estado de canje y calificación.
    [Operacion]
    static string ObtieneCuponGuardado(JsonObject p) => new JsonArray(Guardados.OfType<JsonObject>()
        .Where(g => Entero(g["idSocio"]) == Entero(p["idSocio"])).Select(g =>
        {
            var d = DocumentoCupon(CuponPorId(Entero(g["Id_Cupon"])), Entero(g["idMembresia"]));
            foreach (var k in new[] { "Codigo", "IdCodigoCupon", "idCuponUtilizado", "Calificado", "Cajeado", "FechaCanje" }) d[k] = g[k]!.DeepClone();
            return (JsonNode)d;
        }).ToArray()).ToJsonString();

    // id es el del cupón guardado (idCuponUtilizado); el código y su id deben ser los que se le dieron.
    [Operacion]
    static string CanjeaCupon(JsonObject p)
    {
        var g = GuardadoPorId(Entero(p["id"]));
        if (Texto(g["Codigo"]) != Texto(p["Codigo"]) || Entero(g["IdCodigoCupon"]) != Entero(p["idCodigoCupon"]))
            throw Falla(307, "El código del cupón no es válido");
        if (Texto(g["Cajeado"]) == "CANJEADO")
            throw Falla(308, "El cupón ya fue canjeado");
        if (Vencido(CuponPorId(Entero(g["Id_Cupon"]))))
            throw Falla(304, "El cupón ya no está vigente");
        g["Cajeado"] = "CANJEADO";
        g["FechaCanje"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        return "OK";
    }

    [Operacion]
    static string EliminaCupon(JsonObject p)
    {
        Guardados.Remove(GuardadoPorId(Entero(p["idCuponUtilizado"])));
        return "OK";
    }

    // Calificación de 1 a 5 con comentario, de un cupón canjeado del socio en la sucursal del cupón.
    [Operacion]
    static string CalificaCupon(JsonObject p)
    {
        var g = GuardadoPorId(Entero(p["idCuponUtilizado"]));
        var c = CuponPorId(Entero(g["Id_Cupon"]));
        int calificacion = Entero(p["Calificacion"]);
        string comentario = Texto(p["Comentario"]).Trim();
        if (Entero(g["idSocio"]) != Entero(p["idSocio"]))
            throw Falla(309, "El cupón no es del socio");
        if (Entero(c["idSucursal"]) != Entero(p["idSucursal"]) || Entero(c["idProveedor"]) != Entero(p["idProveedor"]))
            throw Falla(310, "La sucursal no corresponde al cupón");
        if (Texto(g["Cajeado"]) != "CANJEADO")
            throw Falla(311, "Solo puedes calificar un cupón canjeado");
        if (Entero(g["Calificado"]) > 0)
            throw Falla(312, "El cupón ya fue calificado");
        if (calificacion < 1 || calificacion > 5)
            throw Falla(313, "La calificación debe ser de 1 a 5 estrellas");
        if (comentario == "")
            throw Falla(100, "Falta el comentario");
        g["Calificado"] = calificacion; g["Comentario"] = comentario;
        return "OK";
    }
}

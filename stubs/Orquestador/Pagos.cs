// Part of the orchestration-server stand-in: promotion and renewal codes, buying and renewing a
// membership, and the billing side of a payment (card charges and store payments). Billing answers
// a card charge unpaid (declined) unless a test sets ApruebaCargos; a store payment gives a
// reference to pay at a store and leaves the membership pending.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

public partial class Program
{
    /// <summary>Whether billing approves card charges. Only a test sets it, in its own code.</summary>
    public static bool ApruebaCargos;

    static IEnumerable<JsonObject> CodigosPromocion => Estado["codigos"]!.AsArray().OfType<JsonObject>();
    static JsonArray Cargos => Estado["cargos"]!.AsArray();
    static string Fecha(DateTime d) => d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
    static string Monto(double d) => d.ToString("0.00", CultureInfo.InvariantCulture);

    // El plan a la venta por su programa de venta (ID), como lo da TiposMembresia.
    static JsonObject TipoVenta(int id) => JsonNode.Parse(TiposMembresia(null))!.AsArray().OfType<JsonObject>()
        .FirstOrDefault(t => Entero(t["ID"]) == id) ?? throw Falla(114, "El programa de venta no existe");

    // El precio con el descuento del código (Tipo "%" es porcentaje; otro, un importe fijo).
    static double ConDescuento(double precio, JsonObject c) => c == null ? precio
        : Math.Max(0, Texto(c["Tipo"]) == "%" ? precio * (1 - Numero(c["Descuento"]) / 100) : precio - Numero(c["Descuento"]));

    static string Decodifica(string texto)
    {
        try { return Encoding.UTF8.GetString(Convert.FromBase64String(texto)); }
        catch (FormatException) { return ""; }
    }

    // Los códigos promocionales llegan tal cual; los de renovación (de una membresía) en Base64.
    [Operacion]
    static string ValidaCodigo(JsonObject p)
    {
        var texto = Texto(p["codigo"]).Trim();
        var c = CodigosPromocion.FirstOrDefault(x => x["idMembresia"] == null ? Igual(Texto(x["Codigo"]), texto) : Igual(Texto(x["Codigo"]), Decodifica(texto)))
            ?? throw Falla(300, "300");
        if (c["usado"] != null)
            throw Falla(301, "El código ya fue utilizado");
        var m = c["idMembresia"] == null ? null : PorId(Entero(c["idMembresia"]));
        var t = TipoVenta(m == null ? Entero(c["ID"]) : Entero(m["idProgramaVenta"]));
        var d = new JsonObject
        {
            ["NOMBRE"] = Texto(t["NOMBRE"]), ["ID"] = Entero(t["ID"]), ["IMAGEN"] = Texto(t["IMAGEN"]), ["PRECIO"] = Numero(t["PRECIO"]),
            ["Producto"] = Entero(t["Producto"]), ["TV"] = Entero(t["TV"]), ["NV"] = Entero(t["NV"]), ["fecVigencia"] = Texto(t["FecVigenciaPV"]),
            ["Tipo"] = Texto(c["Tipo"]), ["Descuento"] = Numero(c["Descuento"]),
        };
        if (m != null) d["MEMBRESIA"] = Documento(m);
        return new JsonArray(d).ToJsonString();
    }

    // Un cargo con tarjeta (token) o en tienda, anotado en la facturación. Más de tres cargos con
    // tarjeta del mismo correo en el día rebasan los pagos en línea (3005).
    static JsonObject Cobro(bool tarjeta, double monto, string correo, string token)
    {
        if (monto <= 0)
            throw Falla(100, "El importe debe ser mayor a cero");
        if (tarjeta && token.Trim() == "")
            throw Falla(100, "Falta el token de la tarjeta");
        if (tarjeta && Cargos.Count(c => Texto(c!["method"]) == "card" && Igual(Texto(c["email"]), correo) && Texto(c["fecha"]) == Fecha(DateTime.Today)) >= 3)
            throw Falla(3005, "3005: La tarjeta rebasa el número de pagos en línea");
        var n = Cargos.Count + 1;
        var cargo = new JsonObject
        {
            ["id"] = $"tr{n:D10}", ["order_id"] = $"ord-{n:D6}", ["method"] = tarjeta ? "card" : "store", ["amount"] = Math.Round(monto, 2),
            ["email"] = correo, ["fecha"] = Fecha(DateTime.Today), ["creation_date"] = DateTime.Now.ToString("s"),
            ["status"] = !tarjeta ? "in_progress" : ApruebaCargos ? "completed" : "failed",
        };
        if (tarjeta && ApruebaCargos)
        {
            cargo["authorization"] = $"{Random.Shared.Next(100000, 1000000)}";
            cargo["card"] = new JsonObject { ["id"] = token.Trim() };
        }
        else if (tarjeta)
            cargo["error_message"] = "La tarjeta fue declinada";
        else
            cargo["payment_method"] = new JsonObject { ["type"] = "store", ["reference"] = $"1010{Random.Shared.NextInt64(1000000000, 10000000000)}" };
        Cargos.Add(cargo);
        return cargo;
    }

    static JsonObject Pago(JsonObject cargo)
    {
        var d = cargo.DeepClone().AsObject();
        d.Remove("email"); d.Remove("fecha"); d.Remove("idMembresia"); d.Remove("aplicado");
        return d;
    }

    [Operacion]
    static string Cobra(JsonObject p) => Pago(Cobro(true, Numero(p["pago"]?["amount"]), Texto(p["pago"]?["email"]), Texto(p["pago"]?["TokenId"]))).ToJsonString();

    [Operacion]
    static string CobraTienda(JsonObject p) => Pago(Cobro(false, Numero(p["pago"]?["amount"]), Texto(p["pago"]?["email"]), "")).ToJsonString();

    // Un año más de vigencia, desde hoy si ya venció; sus códigos de renovación quedan usados.
    static string Renueva(JsonObject m)
    {
        var desde = Vencida(m) ? DateTime.Today : Vigencia(m);
        m["FECHA_VIGENCIA"] = Fecha(desde.AddYears(1));
        foreach (var c in CodigosPromocion.Where(c => Entero(c["idMembresia"]) == Entero(m["idMembresia"])))
            c["usado"] = true;
        return Texto(m["FECHA_VIGENCIA"]);
    }

    // Con el recibo de un cargo aprobado y aún no aplicado (o gratis por un código de renovación del 100%).
    [Operacion]
    static string RenuevaMembresia(JsonObject p)
    {
        var r = p["renuevaMembresia"] ?? new JsonObject();
        var m = PorId(Entero(r["ID_MEMBRESIA"]));
        var recibo = r["RECIBO"] ?? throw Falla(100, "Falta el recibo del pago");
        var gratis = Texto(recibo["IdTrans"]) == "Gratis" && CodigosPromocion.Any(c => Entero(c["idMembresia"]) == Entero(m["idMembresia"]) && c["usado"] == null
            && ConDescuento(Numero(TipoVenta(Entero(m["idProgramaVenta"]))["PRECIO"]), c) < 0.1);
        var cargo = Cargos.OfType<JsonObject>().FirstOrDefault(c => Texto(c["id"]) == Texto(recibo["IdTrans"]) && Texto(c["status"]) == "completed" && c["aplicado"] == null);
        if (cargo == null && !gratis)
            throw Falla(113, "El pago no está registrado");
        if (cargo != null) cargo["aplicado"] = true;
        return new JsonObject { ["Mensaje"] = "Membresia Renovada.", ["Estatus"] = "1", ["FecVigencia"] = Renueva(m) }.ToJsonString();
    }

    // Con la orden de un pago en tienda: la renovación queda pendiente de ese pago.
    [Operacion]
    static string RenuevaMembresiaTienda(JsonObject p)
    {
        var r = p["renuevaMembresia"] ?? new JsonObject();
        var m = PorId(Entero(r["ID_MEMBRESIA"]));
        var cargo = Cargos.OfType<JsonObject>().FirstOrDefault(c => Texto(c["order_id"]) == Texto(r["RECIBO_TIENDA"]?["order_id"]) && Texto(c["status"]) == "in_progress" && c["idMembresia"] == null)
            ?? throw Falla(113, "El pago no está registrado");
        cargo["idMembresia"] = Entero(m["idMembresia"]);
        return new JsonObject { ["Mensaje"] = "Membresia Incompleta.", ["Estatus"] = "0", ["FecVigencia"] = Texto(m["FECHA_VIGENCIA"]) }.ToJsonString();
    }

    // Una membresía nueva del comprador; la primera de la compra lleva su cuenta (correo y PIN).
    static JsonObject NuevaMembresia(JsonObject x, JsonObject t, bool cuenta)
    {
        int id = Membresias.Max(m => Entero(m["idMembresia"])) + 1, socio = Membresias.Max(m => Entero(m["idSocio"])) + 1;
        string nombre = Texto(x["NOMBRE"]).Trim(), paterno = Texto(x["PATERNO"]).Trim(), materno = Texto(x["MATERNO"]).Trim();
        var m = new JsonObject
        {
            ["idMembresia"] = id, ["idSocio"] = socio, ["NO_TARJETA"] = $"07380416{id:D8}", ["NOMBRE_TARJETA"] = $"{nombre} {paterno} {materno}".Trim(),
            ["nombreSocio"] = nombre, ["apellidoPSocio"] = paterno, ["apellidoMSocio"] = materno, ["Sexo"] = Texto(x["SEXO"]), ["id_tiposocio"] = "TITULAR",
            ["EMAIL"] = cuenta ? Texto(x["CORREO"]).Trim() : "", ["pin"] = cuenta ? Texto(x["PIN"]) : "", ["telTelefono"] = Texto(x["LADA"]) + Texto(x["TELEFONO"]),
            ["FECHA_NACIMIENTO"] = Texto(x["FECHA_NACIMIENTO"]), ["FECHA_VIGENCIA"] = Fecha(DateTime.Today.AddYears(1)), ["idProgramaVenta"] = Entero(t["ID"]),
            ["Producto"] = Entero(t["Producto"]), ["Renovacion"] = false, ["relacionadas"] = new JsonArray(),
            ["banMuestraCupones"] = t["BENEFICIOS"]!.AsArray().Any(b => Entero(b!["ID_Beneficio"]) == 128),
            ["Socios"] = new JsonArray(new JsonObject
            {
                ["ID_MEMBRESIA"] = id, ["ID_PARENTESCO"] = 1, ["NOMBRE"] = nombre, ["PATERNO"] = paterno, ["MATERNO"] = materno,
                ["FECHA_NACIMIENTO"] = Texto(x["FECHA_NACIMIENTO"]), ["USRALTA"] = "APP",
            }),
        };
        Estado["membresias"]!.AsArray().Add(m);
        return m;
    }

    // Compra (membresías nuevas) o renovación, con un solo pago por el total: con tarjeta, aprobado
    // da las membresías o la nueva vigencia; en tienda, la referencia y todo queda pendiente.
    [Operacion]
    static string CompraMembresiaCYLAZA(JsonObject p)
    {
        var d = p["detalleCompra"] ?? new JsonObject();
        var pago = d["openpayPago"] ?? new JsonObject();
        bool renovacion = Texto(d["EsRenovacion"]) == "true", tarjeta = Texto(pago["metodo"]) == "card";
        var datos = d["datosmembresia"]?.AsArray().OfType<JsonObject>().ToList() ?? new List<JsonObject>();
        var correo = Texto(pago["email"]).Trim();
        if (datos.Count == 0)
            throw Falla(100, "No hay membresías en la compra");
        if (!renovacion && (correo == "" || Texto(datos[0]["PIN"]) == "" || Texto(datos[0]["NOMBRE"]).Trim() == ""))
            throw Falla(100, "Faltan nombre, correo o PIN");
        if (!renovacion && PorCorreo(correo) != null)
            throw Falla(105, "El correo electrónico ya se encuentra registrado");
        // Cada línea: la membresía a renovar (o ninguna), su plan y su precio con el código promocional.
        var lineas = datos.Select(x =>
        {
            var m = renovacion ? PorId(Entero(x["ID_MEMBRESIA"])) : null;
            var t = TipoVenta(Entero(x["IdProgramaVenta"]));
            var c = renovacion ? null : CodigosPromocion.FirstOrDefault(k => k["idMembresia"] == null && k["usado"] == null
                && Igual(Texto(k["Codigo"]), Texto(x["CODIGO_PROMOCION"])) && Entero(k["ID"]) == Entero(t["ID"]));
            return (x, m, t, c, monto: Math.Round(ConDescuento(Numero(t["PRECIO"]), c), 2));
        }).ToList();
        var cargo = Cobro(tarjeta, lineas.Sum(l => l.monto), correo, Texto(pago["TokenId"]));
        if (tarjeta && Texto(cargo["status"]) != "completed")
            throw Falla(3001, "La tarjeta fue declinada");
        var estatus = lineas.Select((l, i) =>
        {
            var m = !tarjeta ? l.m : l.m ?? NuevaMembresia(l.x, l.t, i == 0);
            if (tarjeta && renovacion) Renueva(m);
            if (tarjeta && l.c != null) l.c["usado"] = true;
            return (JsonNode)new JsonObject
            {
                ["folioseguimiento"] = Texto(cargo["id"]), ["membresia"] = Texto(m?["NO_TARJETA"]), ["NombreTitular"] = Texto(m?["NOMBRE_TARJETA"]),
                ["estatusCompra"] = !tarjeta ? "Membresia Incompleta" : renovacion ? "Membresia Renovada" : "Membresia Adquirida",
                ["FechVigencia"] = Texto(m?["FECHA_VIGENCIA"]), ["correo"] = Texto(m?["EMAIL"]), ["idError"] = 0, ["order_id"] = Texto(cargo["order_id"]),
                ["status"] = Texto(cargo["status"]), ["ReferenciaOpenPay"] = Texto(cargo["payment_method"]?["reference"]), ["Pago"] = Monto(l.monto),
            };
        }).ToArray();
        if (!tarjeta && renovacion) cargo["idMembresia"] = Entero(lineas[0].m!["idMembresia"]);
        return new JsonObject { ["EstatusCompras"] = new JsonArray(estatus) }.ToJsonString();
    }
}

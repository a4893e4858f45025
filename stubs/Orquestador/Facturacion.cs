// Part of the orchestration-server stand-in: invoicing (fiscal regimes and CFDI uses per person
// type, postal codes, tax data kept by RFC, one invoice request per membership).
using System.Text.Json.Nodes;

public partial class Program
{
    static JsonObject Facturas => Estado["facturas"]!.AsObject();
    static JsonObject DatosFiscales => Estado["datosFiscales"]!.AsObject();
    static IEnumerable<JsonObject> Regimenes => Estado["regimenesFiscales"]!.AsArray().OfType<JsonObject>();
    static JsonObject UsoCFDI(int id) => Estado["usosCFDI"]!.AsArray().OfType<JsonObject>().First(u => Entero(u["idUsoCFDI"]) == id);
    static string RespuestaFactura(JsonNode datos, string mensaje = "OK") =>
        new JsonObject { ["estatus"] = true, ["timeSpan"] = DateTime.Now.ToString("s"), ["mensaje"] = mensaje, ["datos"] = datos }.ToJsonString();

    // Por qué no puede facturarse la membresía (null si puede): ya solicitada o no comprada en la app.
    static string NoFacturable(JsonObject m) =>
        Facturas.ContainsKey(Texto(m["NO_TARJETA"])) ? $"La membresía {m["NO_TARJETA"]} ya cuenta con factura solicitada"
        : Texto(m["Socios"]![0]!["USRALTA"]) != "APP" ? $"La membresía {m["NO_TARJETA"]} no fue comprada en la app" : null;

    [Operacion]
    static string ConsultaFactura(JsonObject p)
    {
        var m = PorNumero(Texto(p["membresia"])) ?? throw Falla(101, "La membresía no existe");
        if (Facturas.ContainsKey(Texto(m["NO_TARJETA"])))
            throw Falla(301, "Ya cuenta con factura solicitada");
        return "Sin factura solicitada";
    }

    // tipoPersona "1" física, "2" moral.
    [Operacion]
    static string ObtenRegimenFiscalCFDI(JsonObject p)
    {
        int tipo = Entero(p["tipoPersona"]);
        if (tipo != 1 && tipo != 2)
            throw Falla(100, "Tipo de persona inválido");
        return RespuestaFactura(new JsonObject
        {
            ["regimenCFDI"] = new JsonArray(Regimenes.Where(r => r["tiposPersona"]!.AsArray().Any(t => Entero(t) == tipo)).Select(r => (JsonNode)new JsonObject
            {
                ["idRegimenFiscal"] = Entero(r["idRegimenFiscal"]), ["claveRegimenFiscal"] = Entero(r["claveRegimenFiscal"]),
                ["descripcionRegimenFiscal"] = Texto(r["descripcionRegimenFiscal"]),
                ["usoCFDI"] = new JsonArray(r["usos"]!.AsArray().Select(id =>
                {
                    var u = UsoCFDI(Entero(id)).DeepClone();
                    u["descripcionRegimenFiscal"] = Texto(r["descripcionRegimenFiscal"]);
                    return u;
                }).ToArray()),
            }).ToArray()),
        });
    }

    [Operacion]
    static string ObtieneDireccion(JsonObject p)
    {
        var cp = Texto(p["codigoPostal"]).Trim();
        var d = Estado["codigosPostales"]![cp] ?? throw Falla(110, $"No se encontró el código postal {cp}");
        return RespuestaFactura(d.DeepClone());
    }

    [Operacion]
    static string ConsultaDatosFiscales(JsonObject p)
    {
        var d = DatosFiscales[Texto(p["rfc"]).Trim().ToUpper()] ?? throw Falla(111, "El RFC no tiene datos fiscales registrados");
        return RespuestaFactura(new JsonObject { ["banPermiteFactura"] = true, ["datosFiscales"] = d.DeepClone() });
    }

    [Operacion]
    static string ConsultaMembresiaFacturable(JsonObject p)
    {
        var m = PorNumero(Texto(p["membresia"])) ?? throw Falla(101, "La membresía no existe");
        var motivo = NoFacturable(m);
        return RespuestaFactura(new JsonObject { ["banPermiteFactura"] = motivo == null, ["idMembresia"] = Entero(m["idMembresia"]), ["titular"] = Texto(m["NOMBRE_TARJETA"]) }, motivo ?? "OK");
    }

    // Guarda la solicitud de la membresía y los datos fiscales bajo su RFC.
    [Operacion]
    static string SolicitaFactura(JsonObject p)
    {
        var d = p["direccionFiscal"] as JsonObject ?? throw Falla(100, "Faltan los datos fiscales");
        var m = PorId(Entero(d["idMembresia"]));
        if (NoFacturable(m) is { } motivo)
            throw Falla(301, motivo);
        int tipo = Entero(d["idTipoPersona"]);
        string rfc = Texto(d["rfc"]).Trim().ToUpper(), cp = Texto(d["codigoPostal"]).Trim();
        if (rfc.Length != (tipo == 2 ? 12 : 13))
            throw Falla(112, "El RFC no corresponde al tipo de persona");
        var regimen = Regimenes.FirstOrDefault(r => Entero(r["idRegimenFiscal"]) == Entero(d["idRegimenFiscal"]) && r["tiposPersona"]!.AsArray().Any(t => Entero(t) == tipo))
            ?? throw Falla(113, "El régimen fiscal no corresponde al tipo de persona");
        if (!regimen["usos"]!.AsArray().Any(u => Entero(u) == Entero(d["idUsoCFDI"])))
            throw Falla(114, "El uso de CFDI no corresponde al régimen fiscal");
        var direccion = Estado["codigosPostales"]![cp] ?? throw Falla(110, $"No se encontró el código postal {cp}");
        var colonia = direccion["Colonias"]!.AsArray().FirstOrDefault(c => Entero(c!["idColonia"]) == Entero(d["idColonia"]))
            ?? throw Falla(115, "La colonia no corresponde al código postal");
        var uso = UsoCFDI(Entero(d["idUsoCFDI"]));
        Facturas[Texto(m["NO_TARJETA"])] = d.DeepClone();
        DatosFiscales[rfc] = new JsonObject
        {
            ["nombreRazonSocial"] = Texto(d["nombreRazonSocial"]), ["apPaterno"] = Texto(d["apellidoPaterno"]), ["apMaterno"] = Texto(d["apellidoMaterno"]),
            ["rfc"] = rfc, ["correo"] = Texto(d["email"]), ["telefono"] = Texto(d["telefono"]), ["tipoPersona"] = tipo == 2 ? "moral" : "fisica",
            ["clvRegimenFiscal"] = Texto(regimen["claveRegimenFiscal"]), ["descRegimenFiscal"] = Texto(regimen["descripcionRegimenFiscal"]),
            ["clvUsoCFDI"] = Texto(uso["claveUsoCFDI"]), ["descUsoCFDI"] = Texto(uso["usoCFDI"]), ["tipoPago"] = Texto(d["idTipoPago"]),
            ["calle"] = Texto(d["calle"]), ["numeroExterior"] = Texto(d["numExterior"]), ["numeroInterior"] = Texto(d["numInterior"]),
            ["colonia"] = Texto(colonia!["colonia"]), ["codigoPostal"] = cp, ["estado"] = Texto(direccion["Estado"]), ["municipio"] = Texto(direccion["Municipio"]),
        };
        return $"Factura solicitada para la membresía {m["NO_TARJETA"]}";
    }
}

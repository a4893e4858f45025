// Part of the orchestration-server stand-in: membership plans for sale, the accident-insurance
// beneficiary and the memberships related to a holder's.
using System.Globalization;
using System.Text.Json.Nodes;

public partial class Program
{
    // Los planes a la venta como los lee el modelo Tarjeta: nombre y beneficios del plan, precio y venta de tiposMembresia.
    [Operacion]
    static string TiposMembresia(JsonObject p) => new JsonArray(Estado["tiposMembresia"]!.AsArray().Select(t =>
    {
        var d = t!.DeepClone().AsObject();
        var plan = Plan(d);
        d["NOMBRE"] = Texto(plan["NOMBRE"]); d["BENEFICIOS"] = plan["BENEFICIOS"]!.DeepClone();
        d["IMAGEN"] = Imagen(d, "frente");
        return (JsonNode)d;
    }).ToArray()).ToJsonString();

    [Operacion]
    static string ObtieneBeneficiarioSeguro(JsonObject p)
    {
        var idSocio = Entero(p["idSocio"]);
        PorSocio(idSocio);
        return new JsonArray(Estado["beneficiariosSeguro"]!.AsArray().Where(b => Entero(b!["idSocio"]) == idSocio).Select(b => b!.DeepClone()).ToArray()).ToJsonString();
    }

    // Un beneficiario por socio, que ya no se modifica.
    [Operacion]
    static string AltaBeneficiarioSeguro(JsonObject p)
    {
        var m = PorId(Entero(p["idMembresia"]));
        int idSocio = Entero(p["idSocio"]), genero = Entero(p["idGenero"]), parentesco = Entero(p["idParentesco"]);
        var parentescos = Estado["parentescos"]!.AsArray();
        if (Entero(m["idSocio"]) != idSocio)
            throw Falla(108, "El socio no pertenece a la membresía");
        if (Texto(p["nombre"]).Trim() == "" || Texto(p["apellidoPaterno"]).Trim() == "")
            throw Falla(100, "Faltan el nombre o el apellido paterno");
        if (genero is < 1 or > 2 || parentesco < 1 || parentesco >= parentescos.Count)
            throw Falla(100, "Selecciona el género y el parentesco");
        var fecha = DateTime.Parse(Texto(p["fechaNacimiento"]), CultureInfo.InvariantCulture);
        if (fecha > DateTime.Today)
            throw Falla(100, "La fecha de nacimiento no puede ser posterior a la fecha actual");
        var lista = Estado["beneficiariosSeguro"]!.AsArray();
        if (lista.Any(b => Entero(b!["idSocio"]) == idSocio))
            throw Falla(110, "El socio ya tiene un beneficiario registrado");
        lista.Add(new JsonObject
        {
            ["idBeneficiarioSeguro"] = lista.Select(b => Entero(b!["idBeneficiarioSeguro"])).DefaultIfEmpty().Max() + 1, ["idSocio"] = idSocio,
            ["nombre"] = Texto(p["nombre"]).Trim(), ["apellidoPaterno"] = Texto(p["apellidoPaterno"]).Trim(), ["apellidoMaterno"] = Texto(p["apellidoMaterno"]).Trim(),
            ["fechaNacimiento"] = Fecha(fecha), ["genero"] = genero,
            ["parentesco"] = parentesco, ["descparentesco"] = Texto(parentescos[parentesco]),
        });
        return "Beneficiario registrado";
    }

    // Relaciona otra membresía con la del titular; el siguiente Login la trae en MembresiasRelacion.
    [Operacion]
    static string AsociaMembresia(JsonObject p)
    {
        var principal = PorId(Entero(p["idMembresiaPrincipal"]));
        var otra = PorId(Entero(p["idMembresia"]));
        var relacionadas = principal["relacionadas"]!.AsArray();
        if (otra == principal)
            throw Falla(111, "No puedes asociar tu propia membresía");
        if (relacionadas.Any(id => Entero(id) == Entero(otra["idMembresia"])))
            throw Falla(112, $"La membresía {Texto(otra["NO_TARJETA"])} ya se encuentra asociada");
        relacionadas.Add(Entero(otra["idMembresia"]));
        return "Membresía asociada";
    }
}

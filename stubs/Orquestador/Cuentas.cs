// Part of the orchestration-server stand-in: accounts (sign-in, registration, PIN recovery,
// membership data, push token). PINs travel and are kept as the MD5 the app sends.
using System.Globalization;
using System.Text.Json.Nodes;

public partial class Program
{
    static IEnumerable<JsonObject> Membresias => Estado["membresias"]!.AsArray().OfType<JsonObject>();
    static JsonObject PorNumero(string numero) => Membresias.FirstOrDefault(m => Igual(Texto(m["NO_TARJETA"]), numero));
    static JsonObject PorCorreo(string correo) => correo.Trim() == "" ? null : Membresias.FirstOrDefault(m => Igual(Texto(m["EMAIL"]), correo));
    static JsonObject PorId(int idMembresia) => Membresias.FirstOrDefault(m => Entero(m["idMembresia"]) == idMembresia)
        ?? throw Falla(101, "La membresía no existe");
    static JsonNode Plan(JsonObject m) => Estado["planes"]!.AsArray().First(p => Entero(p!["Producto"]) == Entero(m["Producto"]))!;
    static string Imagen(JsonObject m, string lado) => $"{UrlBase}/tarjetas/{m["Producto"]}-{lado}.png";
    static DateTime Vigencia(JsonObject m) => DateTime.ParseExact(Texto(m["FECHA_VIGENCIA"]), "dd/MM/yyyy", CultureInfo.InvariantCulture);
    static bool Vencida(JsonObject m) => Vigencia(m) < DateTime.Today;
    static JsonObject PorSocio(int idSocio) => Membresias.FirstOrDefault(m => Entero(m["idSocio"]) == idSocio) ?? throw Falla(108, "El idSocio no existe");

    // La membresía como la lee el modelo Membresia de la app.
    static JsonObject Documento(JsonObject m)
    {
        var d = m.DeepClone().AsObject();
        d.Remove("relacionadas"); d.Remove("TokenFB"); d.Remove("EsHuawei");
        d["BENEFICIOS"] = Plan(m)["BENEFICIOS"]!.DeepClone();
        d["IMG"] = Imagen(m, "frente"); d["IMG2"] = Imagen(m, "reverso");
        foreach (var t in Estado["telefonos"]!.AsObject()) d[t.Key] = t.Value!.DeepClone();
        d["MembresiasRelacion"] = new JsonArray(m["relacionadas"]!.AsArray().Select(id => PorId(Entero(id))).Select(r => (JsonNode)new JsonObject
        {
            ["idMembresia"] = Entero(r["idMembresia"]), ["Membresia"] = Texto(r["NO_TARJETA"]), ["Nombre"] = Texto(r["NOMBRE_TARJETA"]),
            ["correo"] = Texto(r["EMAIL"]), ["pin"] = Texto(r["pin"]), ["telTelefono"] = Texto(r["telTelefono"]), ["idSocio"] = Entero(r["idSocio"]),
            ["FECHA_NACIMIENTO"] = Texto(r["FECHA_NACIMIENTO"]), ["FECHA_VIGENCIA"] = Texto(r["FECHA_VIGENCIA"]),
            ["idProgramaVenta"] = Entero(r["idProgramaVenta"]), ["nombreProgramaVenta"] = Texto(Plan(r)["NOMBRE"]),
            ["Producto"] = Entero(r["Producto"]), ["IMG"] = Imagen(r, "frente"), ["IMG2"] = Imagen(r, "reverso"),
            ["TelEmergencia"] = d["TelEmergencia"]!.DeepClone(), ["TelContactos"] = d["TelContactos"]!.DeepClone(),
            ["TelSinInternet"] = d["TelSinInternet"]!.DeepClone(), ["TelMedico"] = d["TelMedico"]!.DeepClone(),
        }).ToArray());
        return d;
    }

    // Por correo y PIN; sin correo, por número de membresía (con el PIN si viene).
    [Operacion]
    static string Login(JsonObject p)
    {
        var datos = p["loginData"] ?? new JsonObject();
        string email = Texto(datos["Email"]), pin = Texto(datos["Pin"]);
        var m = email.Trim() != "" ? PorCorreo(email) : PorNumero(Texto(datos["Membresia"]));
        if (m == null)
            throw Falla(101, email.Trim() != "" ? "Correo o PIN incorrectos" : "La membresía no existe");
        if ((email.Trim() != "" || pin != "") && !Igual(Texto(m["pin"]), pin))
            throw Falla(102, "Correo o PIN incorrectos");
        if (Vencida(m))
            throw Falla(103, "Vigencia vencida");
        return Documento(m).ToJsonString();
    }

    [Operacion]
    static string Registro(JsonObject p)
    {
        string email = Texto(p["email"]).Trim(), pin = Texto(p["pin"]), celular = Texto(p["celular"]).Trim();
        var m = PorNumero(Texto(p["membresia"])) ?? throw Falla(101, "La membresía no existe");
        if (Texto(m["EMAIL"]) != "")
            throw Falla(104, Igual(Texto(m["EMAIL"]), email) ? email : "La membresía ya se encuentra registrada");
        if (email == "" || pin == "" || celular == "")
            throw Falla(100, "Faltan correo, PIN o celular");
        if (PorCorreo(email) != null)
            throw Falla(105, "El correo electrónico ya se encuentra registrado");
        m["EMAIL"] = email; m["pin"] = pin; m["telTelefono"] = celular;
        return "Registro exitoso";
    }

    // "1" cuando el correo está libre.
    [Operacion]
    static string ValidaCorreo(JsonObject p) => PorCorreo(Texto(p["correo"])) == null ? "1" : "0";

    [Operacion]
    static string Recupera(JsonObject p)
    {
        var m = PorCorreo(Texto(p["email"])) ?? throw Falla(106, "El correo no está registrado");
        var codigo = Random.Shared.Next(100000, 1000000).ToString();
        Console.WriteLine($"Correo a {Texto(m["EMAIL"])}: tu código de recuperación de PIN es {codigo}");
        return new JsonObject { ["Email"] = Texto(m["EMAIL"]), ["Codigo"] = codigo, ["idMembresia"] = Entero(m["idMembresia"]), ["PinMem"] = Texto(m["pin"]) }.ToJsonString();
    }

    // PIN (el actual debe coincidir) y datos de contacto; los vacíos no cambian.
    [Operacion]
    static string ActualizaMembresia(JsonObject p)
    {
        var m = PorId(Entero(p["idMembresia"]));
        string email = Texto(p["email"]).Trim(), telefono = Texto(p["telefono"]).Trim(), fecha = Texto(p["FechaNaci"]).Trim();
        if (!Igual(Texto(m["pin"]), Texto(p["pinActual"])))
            throw Falla(102, "El Pin es incorrecto.");
        if (email != "" && PorCorreo(email) is { } otra && otra != m)
            throw Falla(105, "El correo electrónico ya se encuentra registrado");
        if (email != "") m["EMAIL"] = email;
        if (telefono != "") m["telTelefono"] = telefono;
        if (fecha != "") m["FECHA_NACIMIENTO"] = Fecha(DateTime.ParseExact(fecha, "yyyy/MM/dd", CultureInfo.InvariantCulture));
        if (Texto(p["pinNuevo"]) != "") m["pin"] = Texto(p["pinNuevo"]);
        return "Membresía actualizada";
    }

    // Quita el correo y el PIN: la membresía puede volver a registrarse.
    [Operacion]
    static string DesvinculaCuenta(JsonObject p)
    {
        var m = PorId(Entero(p["idMembresia"]));
        if (Texto(m["EMAIL"]) == "")
            throw Falla(107, "La membresía no tiene cuenta vinculada");
        m["EMAIL"] = ""; m["pin"] = ""; m.Remove("TokenFB"); m.Remove("EsHuawei");
        return "Cuenta desvinculada";
    }

    [Operacion]
    static string AgregaTokenFBTitular(JsonObject p)
    {
        var m = PorSocio(Entero(p["idSocio"]));
        if (Texto(m["id_tiposocio"]) != "TITULAR")
            throw Falla(109, "El idSocio no es de un titular ");
        if (Texto(p["tokenFB"]).Trim() == "")
            throw Falla(100, "Falta el token");
        m["TokenFB"] = Texto(p["tokenFB"]); m["EsHuawei"] = p["esHuawei"]?.DeepClone();
        return "Token registrado";
    }
}

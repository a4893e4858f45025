using LorvoNo.Services.Remote;
using System;
using System.Threading.Tasks;
using cylaza.Model;

namespace cylaza.Services.Orquestador
{
    public partial class MockOrquestadorServices
    {
        /// <summary>
        /// Wraps a fixed mensaje the way the other members do: error false and Error.No 0.
        /// </summary>
        private static RemoteResponseDTO RespuestaExitosa(string mensaje)
        {
            return new RemoteResponseDTO
            {
                Error = new Error { No = 0 },
                Datos = new OrquestadorResponse { error = false, mensaje = mensaje }
            };
        }

        public async Task<RemoteResponseDTO> AgregaTokenFBTitular(int idSocio, string tokenFB, bool esHuawei)
        {
            await Task.Delay(1000);
            return RespuestaExitosa("OK");
        }

        /// <summary>
        /// Same reply as RegistroMembresia, which takes the same four values.
        /// </summary>
        public Task<RemoteResponseDTO> Registro(string membresia, string email, string pin, string celular)
        {
            return RegistroMembresia(membresia, email, pin, celular);
        }

        public async Task<RemoteResponseDTO> AsociaMembresia(int idMembresiaPrincipal, int idMembresia)
        {
            await Task.Delay(3000);
            return RespuestaExitosa("OK");
        }

        public async Task<RemoteResponseDTO> ObtieneBeneficiarioSeguro(int idSocio)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"[
    {
        ""idBeneficiarioSeguro"": 1,
        ""idSocio"": " + idSocio + @",
        ""nombre"": ""ANA"",
        ""apellidoPaterno"": ""MEDINA"",
        ""apellidoMaterno"": ""RUIZ"",
        ""fechaNacimiento"": ""1995/05/03"",
        ""genero"": 2,
        ""parentesco"": 9,
        ""descparentesco"": ""CONYUGE""
    }
]");
        }

        public async Task<RemoteResponseDTO> AltaBeneficiarioSeguro(int idMembresia, int idSocio, string nombre, string apellidoPaterno, string apellidoMaterno, DateTime fechaNacimiento, int idGenero, int idParentesco)
        {
            await Task.Delay(3000);
            return RespuestaExitosa("OK");
        }

        /// <summary>
        /// The state, municipality and type are ignored; the same two specialties come back.
        /// </summary>
        public async Task<RemoteResponseDTO> CargaEspecialidades(int idEstado, int idMunicipio, int idTipo)
        {
            await Task.Delay(1000);
            return RespuestaExitosa(@"[
    { ""ID_ESPECIALIDAD"": 143, ""ESPECIALIDAD"": ""PSICOLOGÍA"", ""DESCUENTO"": ""20%"" },
    { ""ID_ESPECIALIDAD"": 580, ""ESPECIALIDAD"": ""PSICOTERAPIA PSICOANALÍTICA"", ""DESCUENTO"": ""20%"" }
]");
        }

        /// <summary>
        /// The searches and detail variants answer with the DetalleSucursales branch list.
        /// </summary>
        public Task<RemoteResponseDTO> BuscaProveedoresManual(int idEstado, int idMunicipio, int idEspecialidad, double Latitud, double Longitud, int idAfiliacion, int idMembresia, byte BanOrdena)
        {
            return DetalleSucursales(new int[0], Latitud, Longitud);
        }

        public Task<RemoteResponseDTO> BuscaProveedoresPalabra(string palabra, double Latitud, double Longitud, int idAfiliacion, int idMembresia)
        {
            return DetalleSucursales(new int[0], Latitud, Longitud);
        }

        public Task<RemoteResponseDTO> DetalleAvanzadoSucursales(int[] ListadoSucursales, double EJEX, double EJEY)
        {
            return DetalleSucursales(ListadoSucursales, EJEX, EJEY, 1);
        }

        public Task<RemoteResponseDTO> DetalleSucursalesSAR(int[] ListadoSucursales, double EJEX, double EJEY, byte avanzado)
        {
            return DetalleSucursales(ListadoSucursales, EJEX, EJEY, avanzado);
        }

        /// <summary>
        /// Same featured coupon list as CuponesDestacados.
        /// </summary>
        public Task<RemoteResponseDTO> CuponesOferta(int idEstado, int idAfiliacion)
        {
            return CuponesDestacados(idEstado, idAfiliacion == 4 ? 1 : 0);
        }

        /// <summary>
        /// Any code is valid: one plan at 20% off, on the membership the mock Login returns.
        /// </summary>
        public async Task<RemoteResponseDTO> ValidaCodigo(string codigo)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"[
    {
        ""Index"": 0,
        ""Descuento"": 20.0,
        ""Tipo"": ""%"",
        ""IPV"": 955,
        ""NOMBRE"": ""TOTAL ASSIST PYME BASICO"",
        ""ID"": 3311,
        ""IMAGEN"": ""https://tarjetas.example/tarjetas/tar_APP_MH_TotalAssist_fte.png"",
        ""PRECIO"": 185.0,
        ""fecVigencia"": ""2026/05/01"",
        ""Producto"": 27,
        ""TV"": 1,
        ""NV"": 1,
        ""precioDes"": 148.0,
        ""MEMBRESIA"": { ""idMembresia"": 12617443, ""idSocio"": 58501534, ""NO_TARJETA"": ""0738041600003561"", ""NOMBRE_TARJETA"": ""Carlos Medina Ruiz"", ""EMAIL"": ""usuario.demo@correo.example"" },
        ""valido"": true
    }
]");
        }

        public async Task<RemoteResponseDTO> RenuevaMembresia(RenuevaMembresia renuevaMembresia)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"{ ""Mensaje"": ""Membresia Renovada."", ""Excepcion"": null, ""FecVigencia"": ""2026/05/01"", ""Estatus"": ""completed"" }");
        }

        /// <summary>
        /// A store renewal stays incomplete until it is paid at the store.
        /// </summary>
        public async Task<RemoteResponseDTO> RenuevaMembresiaTienda(RenuevaMembresia renuevaMembresia)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"{ ""Mensaje"": ""Membresia Incompleta."", ""Excepcion"": null, ""FecVigencia"": null, ""Estatus"": ""in_progress"" }");
        }

        public async Task<RemoteResponseDTO> Cobra(PagoDTO pago)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"{
    ""id"": ""tr0000000000000001"",
    ""authorization"": ""801585"",
    ""status"": ""completed"",
    ""method"": ""card"",
    ""transaction_type"": ""charge"",
    ""amount"": " + pago.amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
    ""order_id"": ""oid-00001"",
    ""card"": { ""id"": ""kqgykn96i7bcs1wwhvgw"", ""brand"": ""visa"", ""card_number"": ""411111XXXXXX1111"" }
}");
        }

        public async Task<RemoteResponseDTO> CobraTienda(PagoDTO pago)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"{
    ""id"": ""tr0000000000000002"",
    ""status"": ""in_progress"",
    ""method"": ""store"",
    ""transaction_type"": ""charge"",
    ""amount"": " + pago.amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
    ""order_id"": ""oid-00002"",
    ""payment_method"": { ""type"": ""store"", ""reference"": ""1010101234567890"", ""barcode_url"": ""https://sandbox-api.openpay.mx/barcode/1010101234567890"" }
}");
        }

        /// <summary>
        /// No invoice requested yet: Error carries no description.
        /// </summary>
        public async Task<RemoteResponseDTO> ConsultaFactura(string membresia)
        {
            await Task.Delay(1000);
            return RespuestaExitosa("OK");
        }

        /// <summary>
        /// tipoPersona "1" is a natural person, "2" a legal entity; each gets one regime.
        /// </summary>
        public async Task<RemoteResponseDTO> ObtenRegimenFiscalCFDI(string tipoPersona)
        {
            await Task.Delay(1000);
            string regimen = tipoPersona == "2"
                ? @"""idRegimenFiscal"": 1, ""claveRegimenFiscal"": 601, ""descripcionRegimenFiscal"": ""General de Ley Personas Morales"""
                : @"""idRegimenFiscal"": 11, ""claveRegimenFiscal"": 612, ""descripcionRegimenFiscal"": ""Personas Físicas con Actividades Empresariales y Profesionales""";
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": { ""regimenCFDI"": [ { " + regimen + @",
    ""usoCFDI"": [
        { ""idUsoCFDI"": 3, ""claveUsoCFDI"": ""G03"", ""descripcionRegimenFiscal"": """", ""usoCFDI"": ""Gastos en general"" },
        { ""idUsoCFDI"": 22, ""claveUsoCFDI"": ""S01"", ""descripcionRegimenFiscal"": """", ""usoCFDI"": ""Sin efectos fiscales"" }
    ] } ] } }");
        }

        public async Task<RemoteResponseDTO> ObtieneDireccion(string codigoPostal)
        {
            await Task.Delay(1000);
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": {
    ""Municipio"": ""Pachuca de Soto"",
    ""Estado"": ""Hidalgo"",
    ""Colonias"": [ { ""idColonia"": 1, ""colonia"": ""Centro"" }, { ""idColonia"": 2, ""colonia"": ""Periodistas"" } ] } }");
        }

        public async Task<RemoteResponseDTO> ConsultaDatosFiscales(string rfc)
        {
            await Task.Delay(1000);
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": { ""banPermiteFactura"": true, ""datosFiscales"": {
    ""nombreRazonSocial"": ""CARLOS"", ""apPaterno"": ""MEDINA"", ""apMaterno"": ""RUIZ"", ""rfc"": """ + rfc + @""",
    ""correo"": ""usuario.demo@correo.example"", ""telefono"": ""5555555555"", ""tipoPersona"": ""fisica"",
    ""clvRegimenFiscal"": ""612"", ""descRegimenFiscal"": ""Personas Físicas con Actividades Empresariales y Profesionales"",
    ""clvUsoCFDI"": ""G03"", ""descUsoCFDI"": ""Gastos en general"", ""tipoPago"": ""Tarjeta"",
    ""calle"": ""Av. Juárez"", ""numeroExterior"": ""100"", ""numeroInterior"": """", ""colonia"": ""Centro"",
    ""codigoPostal"": ""42000"", ""estado"": ""Hidalgo"", ""municipio"": ""Pachuca de Soto"" } } }");
        }

        /// <summary>
        /// Every membership may be invoiced.
        /// </summary>
        public async Task<RemoteResponseDTO> ConsultaMembresiaFacturable(string membresia)
        {
            await Task.Delay(1000);
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": { ""banPermiteFactura"": true, ""idMembresia"": 12617443, ""titular"": ""Carlos Medina Ruiz"" } }");
        }

        public async Task<RemoteResponseDTO> SolicitaFactura(DireccionFiscalActualiza direccionFiscal)
        {
            await Task.Delay(1000);
            return RespuestaExitosa("Factura solicitada para la membresía " + direccionFiscal.membresia);
        }
    }
}

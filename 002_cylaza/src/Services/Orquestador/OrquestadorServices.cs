/*
 * Turns each IOrquestadorService call into one POST to the orchestrator endpoint through Envia,
 * which builds the request, sends it and unwraps the reply into the same RemoteResponseDTO. An
 * error already set by ExecuteRemotePost comes back untouched. Otherwise Datos is replaced by the
 * parsed OrquestadorResponse and Error is always rebuilt, so callers read the error number rather
 * than test Error for null. GetDataVersion is the exception: it is a GET whose raw text is kept in
 * SecureStorage before being parsed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using cylaza.Constants;
using cylaza.Model;
using LorvoNo.Services.Remote;
using Newtonsoft.Json;

namespace cylaza.Services.Orquestador
{
    /// <summary>
    /// Cliente del servicio orquestador: cada método envía un OrquestadorRequest cuyo endpoint es su
    /// nombre y cuyos parametros son sus argumentos en JSON.
    /// </summary>
    public class OrquestadorServices : RemoteService, IOrquestadorService
    {
        /// <summary>
        /// Datos queda como OrquestadorResponse; Error lleva No 0 si no hubo error, o el error de mensaje.
        /// </summary>
        private async Task<RemoteResponseDTO> Envia(object parametros, [CallerMemberName] string endpoint = null)
        {
            // endpoint defaults to the calling member's name, so Login sends endpoint Login;
            // parametros is serialized as it is, so ValidaCorreo sends {"correo": ...}.
            var dto = await ExecuteRemotePost(EndPoints.ORQUESTADOR_ENDPOINT, new OrquestadorRequest(JsonConvert.SerializeObject(parametros), null, endpoint));
            // On an error from ExecuteRemotePost, Datos is left as received and is not parsed.
            if (dto.Error != null) return dto;
            // Datos must hold the reply text as a string here; the cast throws on any other type.
            var respuesta = JsonConvert.DeserializeObject<OrquestadorResponse>((string)dto.Datos);
            dto.Datos = respuesta;
            // When the reply flags error, its mensaje is itself JSON and is parsed a second time
            // as errorCylaza; otherwise a fresh error supplies the success values.
            var e = respuesta.error ? JsonConvert.DeserializeObject<errorCylaza>(respuesta.mensaje).error : new error();
            // Convert.ToInt64 turns e.No into the long that Error takes; after this line Error is
            // never null, even on success.
            dto.Error = new Error(Convert.ToInt64(e.No), e.Descripcion) { Descripcion = e.Descripcion, Message = e.Message };
            return dto;
        }

        /// <summary>
        /// Each argument is wrapped in an anonymous object, so a model such as loginData is sent
        /// nested under its parameter name rather than as the top-level object.
        /// </summary>
        public Task<RemoteResponseDTO> Login(LoginData loginData) => Envia(new { loginData });
        public Task<RemoteResponseDTO> AgregaTokenFBTitular(int idSocio, string tokenFB, bool esHuawei) => Envia(new { idSocio, tokenFB, esHuawei });
        public Task<RemoteResponseDTO> Registro(string membresia, string email, string pin, string celular) => Envia(new { membresia, email, pin, celular });
        public Task<RemoteResponseDTO> ValidaCorreo(string correo) => Envia(new { correo });
        public Task<RemoteResponseDTO> Recupera(string email) => Envia(new { email });
        public Task<RemoteResponseDTO> ActualizaMembresia(int idMembresia, string email, string telefono, string pinActual, string pinNuevo, string FechaNaci) => Envia(new { idMembresia, email, telefono, pinActual, pinNuevo, FechaNaci });
        public Task<RemoteResponseDTO> DesvinculaCuenta(int idMembresia) => Envia(new { idMembresia });
        public Task<RemoteResponseDTO> AsociaMembresia(int idMembresiaPrincipal, int idMembresia) => Envia(new { idMembresiaPrincipal, idMembresia });
        public Task<RemoteResponseDTO> ObtieneBeneficiarioSeguro(int idSocio) => Envia(new { idSocio });
        /// <summary>
        /// fechaNacimiento is written in Json.NET's default DateTime format, ISO 8601.
        /// </summary>
        public Task<RemoteResponseDTO> AltaBeneficiarioSeguro(int idMembresia, int idSocio, string nombre, string apellidoPaterno, string apellidoMaterno, DateTime fechaNacimiento, int idGenero, int idParentesco) => Envia(new { idMembresia, idSocio, nombre, apellidoPaterno, apellidoMaterno, fechaNacimiento, idGenero, idParentesco });
        /// <summary>
        /// An empty anonymous object serializes to {}, so calls without parameters still send a
        /// JSON object.
        /// </summary>
        public Task<RemoteResponseDTO> ObtenCatalogos() => Envia(new { });
        public Task<RemoteResponseDTO> CargaEspecialidades(int idEstado, int idMunicipio, int idTipo) => Envia(new { idEstado, idMunicipio, idTipo });
        /// <summary>
        /// JSON keys follow the parameter spelling exactly, including id_Estado, Latitud and
        /// valTDC; renaming a parameter changes what the server receives.
        /// </summary>
        public Task<RemoteResponseDTO> BuscaProveedores(int id_Estado, int id_Municipio, int id_Tipo, int id_Especialidad, double Latitud, double Longitud, int idMembresia, int valTDC) => Envia(new { id_Estado, id_Municipio, id_Tipo, id_Especialidad, Latitud, Longitud, idMembresia, valTDC });
        public Task<RemoteResponseDTO> BuscaProveedoresManual(int idEstado, int idMunicipio, int idEspecialidad, double Latitud, double Longitud, int idAfiliacion, int idMembresia, byte BanOrdena) => Envia(new { idEstado, idMunicipio, idEspecialidad, Latitud, Longitud, idAfiliacion, idMembresia, BanOrdena });
        public Task<RemoteResponseDTO> BuscaProveedoresPalabra(string palabra, double Latitud, double Longitud, int idAfiliacion, int idMembresia) => Envia(new { palabra, Latitud, Longitud, idAfiliacion, idMembresia });
        /// <summary>
        /// avanzado is always included in the body, as 0 when the caller leaves it out.
        /// </summary>
        public Task<RemoteResponseDTO> DetalleSucursales(int[] ListadoSucursales, double EJEX, double EJEY, byte avanzado = 0) => Envia(new { ListadoSucursales, EJEX, EJEY, avanzado });
        public Task<RemoteResponseDTO> DetalleAvanzadoSucursales(int[] ListadoSucursales, double EJEX, double EJEY) => Envia(new { ListadoSucursales, EJEX, EJEY });
        public Task<RemoteResponseDTO> DetalleSucursalesSAR(int[] ListadoSucursales, double EJEX, double EJEY, byte avanzado) => Envia(new { ListadoSucursales, EJEX, EJEY, avanzado });
        public Task<RemoteResponseDTO> CuponesDestacados(int idEstado, int valTDC) => Envia(new { idEstado, valTDC });
        public Task<RemoteResponseDTO> CuponesOferta(int idEstado, int idAfiliacion) => Envia(new { idEstado, idAfiliacion });
        public Task<RemoteResponseDTO> CuponesSucursal(int idProveedor, int idSucursal, int idMembresia, int idAplicacion, int valTDC) => Envia(new { idProveedor, idSucursal, idMembresia, idAplicacion, valTDC });
        public Task<RemoteResponseDTO> DetalleCupones(int idMembresia, List<int> ListadoCupones) => Envia(new { idMembresia, ListadoCupones });
        public Task<RemoteResponseDTO> GuardaCupon(int idCupon, int idMembresia, int idSocio) => Envia(new { idCupon, idMembresia, idSocio });
        public Task<RemoteResponseDTO> ObtieneCuponGuardado(int idSocio) => Envia(new { idSocio });
        public Task<RemoteResponseDTO> CanjeaCupon(int id, string Codigo, int idCodigoCupon) => Envia(new { id, Codigo, idCodigoCupon });
        public Task<RemoteResponseDTO> EliminaCupon(int idCuponUtilizado) => Envia(new { idCuponUtilizado });
        public Task<RemoteResponseDTO> CalificaCupon(int idSucursal, int idProveedor, int idSocio, int idCuponUtilizado, int Calificacion, string Comentario) => Envia(new { idSucursal, idProveedor, idSocio, idCuponUtilizado, Calificacion, Comentario });
        public Task<RemoteResponseDTO> TiposMembresia() => Envia(new { });
        public Task<RemoteResponseDTO> ValidaCodigo(string codigo) => Envia(new { codigo });
        /// <summary>
        /// RenuevaMembresia and RenuevaMembresiaTienda send identical bodies, and only the endpoint
        /// taken from the method name differs; Cobra and CobraTienda work the same way.
        /// </summary>
        public Task<RemoteResponseDTO> RenuevaMembresia(RenuevaMembresia renuevaMembresia) => Envia(new { renuevaMembresia });
        public Task<RemoteResponseDTO> RenuevaMembresiaTienda(RenuevaMembresia renuevaMembresia) => Envia(new { renuevaMembresia });
        public Task<RemoteResponseDTO> Cobra(PagoDTO pago) => Envia(new { pago });
        public Task<RemoteResponseDTO> CobraTienda(PagoDTO pago) => Envia(new { pago });
        public Task<RemoteResponseDTO> CompraMembresiaCYLAZA(RequestCylazaMembresia detalleCompra) => Envia(new { detalleCompra });
        public Task<RemoteResponseDTO> ConsultaFactura(string membresia) => Envia(new { membresia });
        public Task<RemoteResponseDTO> ObtenRegimenFiscalCFDI(string tipoPersona) => Envia(new { tipoPersona });
        public Task<RemoteResponseDTO> ObtieneDireccion(string codigoPostal) => Envia(new { codigoPostal });
        public Task<RemoteResponseDTO> ConsultaDatosFiscales(string rfc) => Envia(new { rfc });
        public Task<RemoteResponseDTO> ConsultaMembresiaFacturable(string membresia) => Envia(new { membresia });
        public Task<RemoteResponseDTO> SolicitaFactura(DireccionFiscalActualiza direccionFiscal) => Envia(new { direccionFiscal });

        /// <summary>
        /// El documento de versión queda también en SecureStorage "CdnConfig", de donde MembresiaViewModel lee si la actualización es forzosa.
        /// </summary>
        public async Task<CDNConfig> GetDataVersion()
        {
            // Uses ExecuteRemoteGet directly, not Envia, and takes Datos as the raw document text.
            var documento = (string)(await ExecuteRemoteGet(EndPoints.GET_VERSION)).Datos;
            // Only a non-null document overwrites the stored copy, so a missing reply leaves the
            // previous CdnConfig in SecureStorage.
            if (documento != null) await Xamarin.Essentials.SecureStorage.SetAsync("CdnConfig", documento);
            // A null document becomes an empty string, which Json.NET deserializes to null, so the
            // method then returns null instead of throwing.
            return JsonConvert.DeserializeObject<CDNConfig>(documento ?? "");
        }
    }
}

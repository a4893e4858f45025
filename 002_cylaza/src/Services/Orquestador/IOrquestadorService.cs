/*
 * Contract for the orchestrator client: every call except GetDataVersion returns the
 * RemoteResponseDTO of one request, whose Datos and Error OrquestadorServices fills from the
 * reply. In that implementation the endpoint is the implementing method's own name, and the body
 * is its arguments serialized as JSON under their parameter names. Renaming a method or a
 * parameter there therefore changes what is sent, while names in this interface do not.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorvoNo.Services.Remote;
using cylaza.Model;

namespace cylaza.Services.Orquestador
{
    /// <summary>
    /// Interfaz con los métodos disponibles para el Servicio Orquestador
    /// </summary>
    public interface IOrquestadorService
    {
        Task<RemoteResponseDTO> Login(LoginData loginData);
        Task<RemoteResponseDTO> AgregaTokenFBTitular(int idSocio, string tokenFB, bool esHuawei);
        Task<RemoteResponseDTO> Registro(string membresia, string email, string pin, string celular);
        Task<RemoteResponseDTO> ValidaCorreo(string correo);
        Task<RemoteResponseDTO> Recupera(string email);
        Task<RemoteResponseDTO> ActualizaMembresia(int idMembresia, string email, string telefono, string pinActual, string pinNuevo, string FechaNaci);
        Task<RemoteResponseDTO> DesvinculaCuenta(int idMembresia);
        Task<RemoteResponseDTO> AsociaMembresia(int idMembresiaPrincipal, int idMembresia);
        Task<RemoteResponseDTO> ObtieneBeneficiarioSeguro(int idSocio);
        Task<RemoteResponseDTO> AltaBeneficiarioSeguro(int idMembresia, int idSocio, string nombre, string apellidoPaterno, string apellidoMaterno, DateTime fechaNacimiento, int idGenero, int idParentesco);
        /// <summary>
        /// Calls with no arguments still send an empty JSON object as parameters.
        /// </summary>
        Task<RemoteResponseDTO> ObtenCatalogos();
        Task<RemoteResponseDTO> CargaEspecialidades(int idEstado, int idMunicipio, int idTipo);
        /// <summary>
        /// BuscaProveedores uses id_Estado-style names while BuscaProveedoresManual uses idEstado;
        /// the server sees the implementation's spelling of each.
        /// </summary>
        Task<RemoteResponseDTO> BuscaProveedores(int id_Estado, int id_Municipio, int id_Tipo, int id_Especialidad, double Latitud, double Longitud, int idMembresia, int valTDC);
        Task<RemoteResponseDTO> BuscaProveedoresManual(int idEstado, int idMunicipio, int idEspecialidad, double Latitud, double Longitud, int idAfiliacion, int idMembresia, byte BanOrdena);
        Task<RemoteResponseDTO> BuscaProveedoresPalabra(string palabra, double Latitud, double Longitud, int idAfiliacion, int idMembresia);
        /// <summary>
        /// The default avanzado = 0 declared here applies to calls made through the interface,
        /// since C# takes optional values from the static type of the call.
        /// </summary>
        Task<RemoteResponseDTO> DetalleSucursales(int[] ListadoSucursales, double EJEX, double EJEY, byte avanzado = 0);
        Task<RemoteResponseDTO> DetalleAvanzadoSucursales(int[] ListadoSucursales, double EJEX, double EJEY);
        Task<RemoteResponseDTO> DetalleSucursalesSAR(int[] ListadoSucursales, double EJEX, double EJEY, byte avanzado);
        Task<RemoteResponseDTO> CuponesDestacados(int idEstado, int valTDC);
        Task<RemoteResponseDTO> CuponesOferta(int idEstado, int idAfiliacion);
        Task<RemoteResponseDTO> CuponesSucursal(int idProveedor, int idSucursal, int idMembresia, int idAplicacion, int valTDC);
        /// <summary>
        /// A List&lt;int&gt; here and int[] in the detail calls are both sent as JSON arrays.
        /// </summary>
        Task<RemoteResponseDTO> DetalleCupones(int idMembresia, List<int> ListadoCupones);
        Task<RemoteResponseDTO> GuardaCupon(int idCupon, int idMembresia, int idSocio);
        Task<RemoteResponseDTO> ObtieneCuponGuardado(int idSocio);
        Task<RemoteResponseDTO> CanjeaCupon(int id, string Codigo, int idCodigoCupon);
        Task<RemoteResponseDTO> EliminaCupon(int idCuponUtilizado);
        Task<RemoteResponseDTO> CalificaCupon(int idSucursal, int idProveedor, int idSocio, int idCuponUtilizado, int Calificacion, string Comentario);
        Task<RemoteResponseDTO> TiposMembresia();
        Task<RemoteResponseDTO> ValidaCodigo(string codigo);
        /// <summary>
        /// The store and non-store variants share a parameter shape and differ only in the endpoint
        /// they reach; the same holds for Cobra and CobraTienda.
        /// </summary>
        Task<RemoteResponseDTO> RenuevaMembresia(RenuevaMembresia renuevaMembresia);
        Task<RemoteResponseDTO> RenuevaMembresiaTienda(RenuevaMembresia renuevaMembresia);
        Task<RemoteResponseDTO> Cobra(PagoDTO pago);
        Task<RemoteResponseDTO> CobraTienda(PagoDTO pago);
        Task<RemoteResponseDTO> CompraMembresiaCYLAZA(RequestCylazaMembresia detalleCompra);
        Task<RemoteResponseDTO> ConsultaFactura(string membresia);
        Task<RemoteResponseDTO> ObtenRegimenFiscalCFDI(string tipoPersona);
        Task<RemoteResponseDTO> ObtieneDireccion(string codigoPostal);
        Task<RemoteResponseDTO> ConsultaDatosFiscales(string rfc);
        Task<RemoteResponseDTO> ConsultaMembresiaFacturable(string membresia);
        Task<RemoteResponseDTO> SolicitaFactura(DireccionFiscalActualiza direccionFiscal);
        /// <summary>
        /// GetDataVersion alone returns the parsed CDNConfig directly, and it uses a GET on its own
        /// endpoint instead of the orchestrator request.
        /// </summary>
        Task<CDNConfig> GetDataVersion();
    }
}

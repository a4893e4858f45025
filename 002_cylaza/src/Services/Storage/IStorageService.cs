/*
 * Declares the storage the view models get from the container, with synchronous getters and
 * task-returning save methods for the same data. CuponDetalleViewModel reads the coupon list with
 * CuponesGuardados, edits it and passes the whole list back to GuardaCuponesAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using cylaza.Model;

namespace cylaza.Services.Storage
{
    /// <summary>
    /// Interfaz con los métodos disponibles para el Servicio Storage
    /// </summary>
    public interface IStorageService
    {
        Membresia MembresiaActual();
        Usuario ObtenInicioMembresia();
        Task GuardarImagenMembresia(ImagenMembresia imagenMembresia);
        ImagenMembresia ImagenMembresia(string Nombre);
        Task GuardaMembresiaActualAsync(Membresia membresia);
        Estado EstadoActual();
        Task GuardaEstadoActualAsync(Estado estado);
        Membresia MembresiaPrincipal();
        Task GuardaMembresiaPrincipalAsync(Membresia membresia);
        List<Cupon> CuponesGuardados();
        Task GuardaCuponesAsync(List<Cupon> cupones);
        List<Notificacion> ObtenNotificaciones();
        Task AgregaNotificacionAsync(Notificacion notificacion);
        List<Estado> Estados();
        Task GuardaEstadosAsync(List<Estado> estados);
        Task NotificacionAsync(bool hayNotificacion);
        bool HayNotificacion();
        void CreaAlertaCupones();
        List<Parentesco> ObtenerValoresParentesco();
        List<Genero> ObtenerValoresGenero();
        /// <summary>
        /// Only icon, title, subtitle and message are required: showButtonCancel defaults to false,
        /// the button texts and rutaFinal to empty strings, and props to null.
        /// </summary>
        Task<ContenidoPopUp> CrearPopUp(ContenidoPopUp.IconType icon, string title, string subtitle, string message, bool showButtonCancel = false, string txtButtonSuccess = "", string txtButtonCancel = "", string rutaFinal = "", object props = null);
        Task GuardaDetalleSucursalSeleccionada(DetalleSucursal detalleSucursal);
    }
}

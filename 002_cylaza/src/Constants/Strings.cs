using cylaza.Helpers;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace cylaza.Constants
{
    /// <summary>
    /// Clase con constantes de cadenas de texto
    /// </summary>
    public class Strings
    {
        #region Validadores
        /// <summary>
        /// Regexp para las validaciones de email
        /// </summary>
        public const string EMAIL_REGEXP = @"^[A-Z0-9a-z\._%+-]+@[A-Za-z0-9\.-]+\.[A-Za-z]{2,4}";
        /// <summary>
        /// Regexp para validar si un nombre solo contiene caracteres válidos
        /// </summary>
        public const string NOMBRE_REGEXP = @"^[áéíóúÁÉÍÓÚA-Za-zñÑ\s]+$";
        #endregion

        #region Páginas
        /// <summary>
        /// Página de login
        /// </summary>
        public const string ACTION_PRESENTA_LOGIN = "login";
        /// <summary>
        /// Página principal
        /// </summary>
        public const string ACTION_PRESENTA_MAIN = "main";
        /// <summary>
        /// Página de registro
        /// </summary>
        public const string ACTION_PRESENTA_REGISTRO = "registro";
        /// <summary>
        /// Página de registro aseguradora
        /// </summary>
        public const string ACTION_PRESENTA_REGISTRO_ASEGURADORA = "registro_aseguradora";
        /// <summary>
        /// Página de registro de beneficiarios
        /// </summary>
        public const string ACTION_PRESENTA_REGISTRO_MEMBRESIA = "registro_membresia";
        /// <summary>
        /// Página de renovar afiliacion de beneficiarios afiliados.
        /// </summary>
        public const string ACTION_PRESENTA_REGISTRO_RENOVACION = "registro_renovacion";
        /// <summary>
        /// Página de Menu de registro
        /// </summary>
        public const string ACTION_PRESENTA_MENU_REGISTRO = "menu_registro";
        /// <summary>
        /// Página de compra
        /// </summary>
        public const string ACTION_PRESENTA_COMPRA = "compra";

        /// <summary>
        /// Navigation key; it is matched as given, including its capital letters.
        /// </summary>
        public const string ACTION_PRESENTA_PAGARRENOVACION = "PagarRenovacion";
        /// <summary>
        /// Página de recuperar contraseña
        /// </summary>
        public const string ACTION_PRESENTA_RECUPERA = "recupera";
        /// <summary>
        /// Página de nuestra red
        /// </summary>
        public const string ACTION_PRESENTA_NUESTRA_RED = "red";
        /// <summary>
        /// Página de Buscador
        /// </summary>
        public const string ACTION_PRESENTA_BUSCADOR = "buscador";
        /// <summary>
        /// Página de Buscador TDC
        /// </summary>
        public const string ACTION_PRESENTA_BUSCADOR_TDC = "buscador_tdc";
        /// <summary>
        /// Página de resultados de búsqueda
        /// </summary>
        public const string ACTION_PRESENTA_RESULTADOS_BUSQUEDA = "resultados_busqueda";
        /// <summary>
        /// Página de detalle de sucursal
        /// </summary>
        public const string ACTION_PRESENTA_DETALLE_SUCURSAL = "detalle_sucursal";
        /// <summary>
        /// Página de chequera membresía
        /// </summary>
        public const string ACTION_PRESENTA_CHEQUERA = "_chequera";
        /// <summary>
        /// Página de campaña tarjetas comerciales.
        /// </summary>
        public const string ACTION_PRESENTA_LIMITADO = "_limitado";
        /// <summary>
        /// Página de ofertas tarjetas comerciales.
        /// </summary>
        public const string ACTION_PRESENTA_OFERTA = "oferta";
        /// <summary>
        /// Página de listado o donde se "guardan" los cupones.
        /// </summary>
        public const string ACTION_PRESENTA_CUPONES = "cupones";
        /// <summary>
        /// Página de Detalle de Cupon.
        /// </summary>
        public const string ACTION_PRESENTA_CUPON_DETALLE = "cupones_detalle";
        /// <summary>
        /// Página de números de emergencia
        /// </summary>
        public const string ACTION_PRESENTA_EMERGENCIA = "emergencia";
        /// <summary>
        /// Página de atención médica
        /// </summary>
        public const string ACTION_PRESENTA_MEDICO = "medico";
        /// <summary>
        /// Página de video de bienvenida
        /// </summary>
        public const string ACTION_PRESENTA_VIDEO = "video";
        /// <summary>
        /// Página de Farmacia en Casa
        /// </summary>
        public const string ACTION_PRESENTA_FARMALEAL = "farmaleal";
        /// <summary>
        /// Página de Beneficios de Membresía
        /// </summary>
        public const string ACTION_PRESENTA_MEMBRESIA = "membresia";
        /// <summary>
        /// Navigation keys for membership and beneficiary pages.
        /// </summary>
        public const string ACTION_PRESENTA_MEMBRESIA_CYLAZA = "membresia_cylaza";
        public const string ACTION_PRESENTA_BENEFICIOS = "beneficios";
        public const string ACTION_PRESENTA_BENEFICIARIO = "beneficiario";
        public const string ACTION_PRESENTA_REGISTRO_BENEFICIARIO = "registro_beneficiario";
        /// <summary>
        /// Página de listado de Beneficiarios
        /// </summary>
        public const string ACTION_PRESENTA_BENEFICIARIOS = "beneficiarios";
        /// <summary>
        /// Mutitarjetas
        /// </summary>
        public const string ACTION_PRESENTA_MULTITARJETAS = "multitarjetas";
        /// <summary>
        /// Aregar Tarjeta a beneficiarios
        /// </summary>
        public const string ACTION_PRESENTA_AGREGA_TARJETA = "agrega_tarjeta";
        /// <summary>
        /// Página para editar información personal
        /// </summary>
        public const string ACTION_PRESENTA_EDITA_MEMBRESIA = "edita_membresia";
        /// <summary>
        /// Página de videoconferencia
        /// </summary>
        public const string ACTION_PRESENTA_VIDEOCONFERENCIA = "videoconferencia";
        /// <summary>
        /// Página de Condiciones del Servicio
        /// </summary>
        public const string ACTION_PRESENTA_CONDICIONES = "condiciones";
        /// <summary>
        /// Página de notificaciones
        /// </summary>
        public const string ACTION_PRESENTA_NOTIFICACIONES = "notificaciones";
        /// <summary>
        /// Página de consejos en video
        /// </summary>
        public const string ACTION_PRESENTA_CONSEJOSVIDEOS = "consejosvideos";
        /// <summary>
        /// Página de detalle de notificación
        /// </summary>
        public const string ACTION_PRESENTA_DETALLE_NOTIFICACION = "detalle_notificacion";
        /// <summary>
        /// Página de tutoriales
        /// </summary>
        public const string ACTION_PRESENTA_TUTORIAL = "tutorial";
        /// <summary>
        /// Página sin conexión a internet
        /// </summary>
        public const string ACTION_PRESENTA_SIN_INTERNET = "sin_interenet";
        /// <summary>
        /// Página de garantía
        /// </summary>
        public const string ACTION_PRESENTA_GARANTIA = "garantia";
        /// <summary>
        /// Página de facturación
        /// </summary>
        public const string ACTION_PRESENTA_FACTURACION = "facturacion";
        /// <summary>
        /// Página de nosotros
        /// </summary>
        public const string ACTION_PRESENTA_NOSOTROS = "nosotros";
        /// <summary>
        /// Página de Agenda tu Teleconsulta
        /// </summary>
        public const string ACTION_PRESENTA_AGENDACITA = "agenda_cita";
        /// <summary>
        /// Página de Salir
        /// </summary>
        public const string ACTION_PRESENTA_SALIR = "salir";
        /// <summary>
        /// Página Web
        /// </summary>
        public const string ACTION_PRESENTA_WEB = "web";
        /// <summary>
        /// Navigation key for the renewal page.
        /// </summary>
        public const string ACTION_PRESENTA_RENOVACION = "renovacion";
        /// <summary>
        /// Página de invitado
        /// </summary>
        public const string ACTION_PRESENTA_INVITADO = "invitado";

        /// <summary>
        /// Página de invitado SEGUNDA PARTE
        /// </summary>
        public const string ACTION_PRESENTA_INVITADOB = "invitadoB";

        /// <summary>
        /// Navigation keys for the generic popup and the billing flow.
        /// </summary>
        public const string ACTION_PRESENTA_POPUP_GENERICO = "popUp_generico";
        public const string ACTION_PRESENTA_FORMULARIO_FACTURACION = "formulario_facturacion";
        public const string ACTION_PRESENTA_MEMBRESIAS_FACTURABLES = "lista_membresias_facturables";

        #endregion

        #region Mensajes
        /// <summary>
        /// The version number is appended after the trailing space.
        /// </summary>
        public static string UPDATE_VERSION_POP = "Para continuar realizando tus operaciones en la aplicación CYLAZA, debes actualizar a la versión ";
        public static string TITLE_ATENCION_POP = "Atención";
        public static string CATCH_ERROR_DESCRIPTION = "Ocurrió un error al realizar tu petición. Intenta nuevamente";

        /// <summary>
        /// Mensaje de servicio no disponible
        /// </summary>
        public const string UNEXPECTED = "Servicio no disponible en este momento, inténtalo más tarde.";
        /// <summary>
        /// Mensaje de campo no vacío
        /// </summary>
        public const string NOVOID = "{0} no puede estar vacío.";
        /// <summary>
        /// Mensaje de campo vacío
        /// </summary>
        public const string MUST = "Debes ingresar {0}.";
        /// <summary>
        /// Mensaje de formato incorrecto
        /// </summary>
        public const string NOFORMAT = "{0} no tiene un formato válido.";
        /// <summary>
        /// Mensaje de campo no válido
        /// </summary>
        public const string NOSIZE = "{0} debe tener al menos {1} dígitos.";
        /// <summary>
        /// Both coupon messages have the same text.
        /// </summary>
        public static string NO_COUPONS = "Actualmente no hay cupones disponibles, regresa más tarde.";
        public static string NO_SAVED_COUPONS = "Actualmente no hay cupones disponibles, regresa más tarde.";
        /// <summary>
        /// Shown when the device lacks Google services.
        /// </summary>
        public static string NO_SERVICE_GOOGLE = "Lo sentimos, no podemos cargar nuestros servicios ya que este dispositivo no cuenta con los servicios de Google, por favor intenta con otro dispositivo. ";
        #endregion

        #region Labels
        /// <summary>
        /// Etiqueta usada para agregar en un popup la leyenda "Aceptar"
        /// </summary>

        public const string CONFIRM_POP = "Aceptar";

        /// <summary>
        /// Etiqueta para validar los datos a facturar
        /// </summary>
        public const string CONFIRM_DATA_CONST_FISCAL = "Verifica que los datos capturados  coincidan con tu constancia de situación fiscal actualizada.";

        #endregion
        /// <summary>
        /// Etiqueta de exito al generar CFDI individual
        /// </summary>
        public const string CONFIRM_MEMBRESIA_FACTURADA = "La factura se enviará al correo registrado, en un lapso de 24 horas. Dudas o comentarios a: contacto@soporte.example";

        /// <summary>
        /// Etiqueta de exito al generar CFDI de mútiples tarjetas
        /// </summary>
        public const string CONFIRM_MEMBRESIAS_FACTURADAS = "Las facturas se enviarán al correo registrado, en un lapso de 24 horas. Dudas o comentarios a: contacto@soporte.example";

        /// <summary>
        /// Mensaje para /resquest cuando es 0 las membresías ah facturar
        /// </summary>
        public const string EMPTY_MEMBRESIAS = "Debe de existir al menos una membresía agregada";

        /// <summary>
        /// Mensaje para /resquest cuando es 0 las membresías ah facturar
        /// </summary>
        public const string EMPTY_SELECTED_MEMBRESIAS = "Debe de existir al menos una membresía seleccionada";
    }
}

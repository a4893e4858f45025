namespace cylaza.Constants
{
    /// <summary>
    /// Clase con constantes numéricas que se consumen en la App
    /// </summary>
    public class Numbers
    {
        /// <summary>
        /// Afiliación Médica
        /// </summary>
        public const int AFILIACION_MEDICA = 7;
        /// <summary>
        /// Afiliación TDC
        /// </summary>
        public const int AFILIACION_TDC = 4;

        /// <summary>
        /// Afiliación por default si es que el valor es incorrecto
        /// </summary>
        public const int AFILIACION_OTRO = 2;

        /// <summary>
        /// Constante para mostrar en el mapa únicamente los proveedores CYLAZA
        /// </summary>
        public const int VALTDC_MEDICA = 1;

        /// <summary>
        /// Constante para mostrar en el mapa únicamente los proveedores próximos a ofertar CYLAZA
        /// </summary>
        public const int VALTDC_TDC = 2;

        /// <summary>
        /// Error code used when an exception is caught instead of a server error.
        /// </summary>
        public const int CATCH_ERR_CODE = 4001;
    }
}

namespace cylaza.Services.Crypto
{
    /// <summary>
    /// Interfaz con los métodos disponibles para el Servicio Crypto
    /// </summary>
    public interface ICryptoService
    {
        /// <summary>
        /// Hashing and encoding operations provided by the platform.
        /// </summary>
        string MD5(string text);
        string Encode(string text);
    }
}

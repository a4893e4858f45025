using Xamarin.Forms;

namespace cylaza.Mapa
{
    /// <summary>
    /// Used to choose between the Google and the alternative map services.
    /// </summary>
    public interface IHMS
    {
        /// <summary>
        /// Metodo que retornará true o false dependiendo si el dispositivo cuenta con los servicios de google maps
        /// </summary>
        /// <returns></returns>
        bool UseHMSServices();
    }
}

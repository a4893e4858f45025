using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace cylaza.Services.GeoLocator
{
    /// <summary>
    /// Interfaz con los métodos disponibles para el Servicio GeoLocator
    /// </summary>
    public interface IGeoLocatorService
    {

    /// <summary>
    /// Método para validar si se tienen permisos de GPS
    /// </summary>
    /// <returns></returns>
    Task<bool> IsLocationAvailable();

    /// <summary>
    /// Método para obtener la posición actual
    /// </summary>
    /// <returns>Posición actual</returns>
    Task<Position> GetCurrentPosition();

    /// <summary>
    /// Método para pedir permisos de GPS
    /// </summary>
    /// <returns></returns>
    Task<bool> PromptForLocationRequest();
  }
}

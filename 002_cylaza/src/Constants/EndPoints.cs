using Xamarin.Forms;

namespace cylaza.Constants
{
    /// <summary>
    /// Clase con las urls de los servicios REST API
    /// </summary>
    public class EndPoints
    {
        /// <summary>
        /// Read when the class is first used, so Application.Current and its resources must exist
        /// by then. A missing ServiceUrl leaves a path with no host.
        /// </summary>
        private static string DEFAULT_ENDPOINT = Application.Current.Resources["ServiceUrl"]?.ToString() + "/ServicioOrquesta/api/Orquestador";
        public static string ORQUESTADOR_ENDPOINT = DEFAULT_ENDPOINT;
        /// <summary>
        /// Url para el servicio REST API de GetVersion
        /// </summary>
        public static string GET_VERSION = Application.Current.Resources["ServiceUrlVersionApp"].ToString();

        //QA
        public const string FILENET_ENDPOINT = "https://docs-quality.example:4307/api/v1.0/filenet/documentos";
        //QA login
        public const string FILENET_LOGIN_ENDPOINT = "https://docs-quality.example/api/login";
    }
}

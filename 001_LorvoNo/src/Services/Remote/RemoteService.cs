/*
 * Sends JSON and binary requests over one HttpClient and wraps each outcome in a
 * RemoteResponseDTO. The constructor configures the client once, adding Digest credentials when
 * the app resources contain a user name. Each request method checks connectivity first. It stores
 * the body text as Datos only for status 200 and otherwise fills Error with an ErrorCode value. A
 * DTO is returned in every case except an exception in ExecuteRemotePostBinary, which yields null.
 */
using LorvoNo.Commons;
using LorvoNo.Constants;

using Newtonsoft.Json;
using Plugin.Connectivity;

using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace LorvoNo.Services.Remote
{
    public class RemoteService
    {
        protected HttpClient client;


        public RemoteService()
        {
            // The user name and password are stored Base64-encoded in the app resources. When
            // Usuario exists, Password and ServiceUrl are read as well, so they must be present.
            // The cache applies the credentials to requests under ServiceUrl using the Digest
            // scheme.
            if (Application.Current.Resources.ContainsKey("Usuario"))
            {
                var credentialCache = new CredentialCache();
                credentialCache.Add(
                    new System.Uri(Application.Current.Resources["ServiceUrl"].ToString()),
                    "Digest",
                    new System.Net.NetworkCredential(DecodeBase64(Application.Current.Resources["Usuario"].ToString()), DecodeBase64(Application.Current.Resources["Password"].ToString()))
                );
                client = new HttpClient(new HttpClientHandler { Credentials = credentialCache });
            }
            else
            {
                client = new HttpClient();
            }


            // Every request asks for JSON and sends the custom user agent.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Add("user-agent", CustomUserAgent.Create(" "));
        }

        /// <summary>
        /// Throws FormatException for text that is not valid Base64. The decoded bytes are read as
        /// UTF-8.
        /// </summary>
        protected string DecodeBase64(string base64)
        {
            var bytes = System.Convert.FromBase64String(base64);
            return Encoding.UTF8.GetString(bytes);
        }

        public async Task<RemoteResponseDTO> ExecuteRemotePost(string endPoint, Object postData)
        {
            RemoteResponseDTO dto = new RemoteResponseDTO();
            if (!CrossConnectivity.Current.IsConnected)
            {
                dto.Error = new Error(ErrorCode.NO_INTERNET, "Sin conexión de internet");
                return dto;
            }
            else
            {
                // Serialization runs outside the try block, so a JsonConvert failure reaches the
                // caller instead of becoming an Error.
                var content = JsonConvert.SerializeObject(postData);

                try
                {
                    HttpContent stringContent = new StringContent(content, Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(endPoint, stringContent);
                    // Only status 200 counts as success. Other codes, such as 201 or 204, are
                    // reported as ENDPOINT_ERROR, with the response's text form as the
                    // description.
                    if(response.StatusCode == HttpStatusCode.OK)
                        dto.Datos = await response.Content.ReadAsStringAsync();
                    else
                    {
                        dto.Error = new Error(ErrorCode.ENDPOINT_ERROR, response.ToString());
                        return dto;
                    }
                    return dto;
                }
                catch (Exception)
                {
                    // An exception from the request becomes a generic error. Copying the text into
                    // Descripcion puts the same message in both fields, so readers of either field
                    // see it.
                    dto.Error = new Error(ErrorCode.ENDPOINT_ERROR, "Error al comunicarse con el servicio");
                    dto.Error.Descripcion = dto.Error.Description;
                    return dto;
                }
            }            
        }

        /// <summary>
        /// Follows the same flow as ExecuteRemotePost but sends a PUT.
        /// </summary>
        public async Task<RemoteResponseDTO> ExecuteRemotePut(string endPoint, Object postData)
        {
            RemoteResponseDTO dto = new RemoteResponseDTO();
            if (!CrossConnectivity.Current.IsConnected)
            {
                dto.Error = new Error(ErrorCode.NO_INTERNET, "Sin conexión de internet");
                return dto;
            }
            else
            {
                var content = JsonConvert.SerializeObject(postData);

                try
                {
                    HttpContent stringContent = new StringContent(content, Encoding.UTF8, "application/json");
                    var response = await client.PutAsync(endPoint, stringContent);
                    if (response.StatusCode == HttpStatusCode.OK)
                        dto.Datos = await response.Content.ReadAsStringAsync();
                    else
                    {
                        dto.Error = new Error(ErrorCode.ENDPOINT_ERROR, response.ToString());
                        return dto;
                    }
                    return dto;
                }
                catch (Exception)
                {
                    dto.Error = new Error(ErrorCode.ENDPOINT_ERROR, "Error al comunicarse con el servicio");
                    dto.Error.Descripcion = dto.Error.Description;
                    return dto;
                }
            }
        }

        /// <summary>
        /// Posts the caller-built HttpContent as is, with no JSON serialization or content type set
        /// here.
        /// </summary>
        public async Task<RemoteResponseDTO> ExecuteRemotePostBinary(string endPoint, HttpContent postData)
        {
            RemoteResponseDTO dto = new RemoteResponseDTO();
            if (!CrossConnectivity.Current.IsConnected)
            {
                dto.Error = new Error(ErrorCode.NO_INTERNET, "Sin conexión de internet");
                return dto;
            }
            else
            {
                try
                {
                  
                    var response = await client.PostAsync(endPoint, postData);
                    if (response.StatusCode == HttpStatusCode.OK)
                        dto.Datos = await response.Content.ReadAsStringAsync();
                    else
                    {
                        dto.Error = new Error(ErrorCode.ENDPOINT_ERROR, response.ToString());
                        return dto;
                    }
                    return dto;
                }
                catch (Exception)
                {
                    // Unlike the other methods, an exception here returns null, so callers must
                    // check for null before reading Error or Datos.
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends a GET with the same connectivity check and status handling. The url is passed to
        /// the client unchanged.
        /// </summary>
        public async Task<RemoteResponseDTO> ExecuteRemoteGet(string url)
        {
            RemoteResponseDTO dto = new RemoteResponseDTO();
            if (!CrossConnectivity.Current.IsConnected)
            {
                dto.Error = new Error(ErrorCode.NO_INTERNET, "Sin conexión de internet");
                return dto;
            }
            else
            {

                try
                {
                    var response = await client.GetAsync(url);
                    if (response.StatusCode == HttpStatusCode.OK)
                        dto.Datos = await response.Content.ReadAsStringAsync();
                    else
                    {
                        dto.Error = new Error(ErrorCode.ENDPOINT_ERROR, response.ToString());
                        return dto;
                    }
                    return dto;
                }
                catch (Exception)
                {
                    dto.Error = new Error(ErrorCode.ENDPOINT_ERROR, "Error al comunicarse con el servicio");
                    dto.Error.Descripcion = dto.Error.Description;
                    return dto;
                }
            }            
        }
    }
}

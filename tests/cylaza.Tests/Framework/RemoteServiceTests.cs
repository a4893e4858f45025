/*
 * Calls RemoteService against real local HTTP endpoints and checks the DTO's Error and Datos
 * fields for each outcome: offline, an error status, a 200 body and a refused connection. Servidor
 * starts an HttpListener on a free loopback port that answers a single request and then stops
 * itself, so each test needs its own server. The offline test switches connectivity back on in
 * finally so later tests are not left offline.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LorvoNo.Constants;
using LorvoNo.Services.Remote;
using Xunit;

namespace cylaza.Tests.Framework
{
    [Collection("app")]
    public class RemoteServiceTests
    {
        public RemoteServiceTests() => Plataforma.Aplicacion();

        /// <summary>A listener on 127.0.0.1 that answers every request with the given status and body.</summary>
        static string Servidor(HttpStatusCode estado, string cuerpo)
        {
            // The TcpListener on port 0 only finds a free port, and it is released so HttpListener
            // can register that address as its prefix.
            var puerto = new TcpListener(IPAddress.Loopback, 0);
            puerto.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)puerto.LocalEndpoint).Port}/";
            puerto.Stop();
            var oyente = new HttpListener();
            oyente.Prefixes.Add(url);
            oyente.Start();
            // The handler runs in the background and serves only the first request before stopping
            // the listener, so a second request to the same URL gets no answer.
            Task.Run(async () =>
            {
                var contexto = await oyente.GetContextAsync();
                contexto.Response.StatusCode = (int)estado;
                var bytes = Encoding.UTF8.GetBytes(cuerpo);
                await contexto.Response.OutputStream.WriteAsync(bytes);
                contexto.Response.Close();
                oyente.Stop();
            });
            // The api path falls under the registered prefix, so the listener receives requests
            // sent to it.
            return url + "api";
        }

        [Fact]
        public async Task Without_connection_no_request_is_sent_and_NO_INTERNET_is_reported()
        {
            Plataforma.SinConexion(true);
            try
            {
                // The same unreachable URL gives ENDPOINT_ERROR when online (last test), so
                // NO_INTERNET here shows the connection check comes before any request is sent.
                var dto = await new RemoteService().ExecuteRemotePost("http://127.0.0.1:1/api", new { a = 1 });
                Assert.Equal(ErrorCode.NO_INTERNET, dto.Error.No);
                Assert.Null(dto.Datos);
            }
            finally
            {
                Plataforma.SinConexion(false);
            }
        }

        [Fact]
        public async Task A_non_200_answer_gives_ENDPOINT_ERROR()
        {
            var dto = await new RemoteService().ExecuteRemotePost(Servidor(HttpStatusCode.InternalServerError, "falla"), new { a = 1 });
            Assert.Equal(ErrorCode.ENDPOINT_ERROR, dto.Error.No);
            Assert.Null(dto.Datos);
        }

        [Fact]
        public async Task A_200_answer_gives_the_body_in_Datos()
        {
            // The body is returned as raw text in Datos, not parsed, and Error stays null on
            // success.
            var dto = await new RemoteService().ExecuteRemoteGet(Servidor(HttpStatusCode.OK, "{\"error\":false}"));
            Assert.Null(dto.Error);
            Assert.Equal("{\"error\":false}", dto.Datos);
        }

        [Fact]
        public async Task An_unreachable_server_gives_ENDPOINT_ERROR_with_its_description()
        {
            // A null body is accepted; the refused connection yields ENDPOINT_ERROR with this
            // fixed Spanish description.
            var dto = await new RemoteService().ExecuteRemotePost("http://127.0.0.1:1/api", null);
            Assert.Equal(ErrorCode.ENDPOINT_ERROR, dto.Error.No);
            Assert.Equal("Error al comunicarse con el servicio", dto.Error.ErrorDescription);
        }
    }
}

/*
 * Runs two of MockOrquestadorServices' calls together and reads each reply's mensaje, a JSON
 * string, as the type the app expects for that call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using cylaza.Model;
using cylaza.Services.Orquestador;
using Newtonsoft.Json;
using Xunit;

namespace cylaza.Tests.App
{
    public class MockTests
    {
        /// <summary>
        /// Datos is cast to OrquestadorResponse, so a reply of any other type throws
        /// InvalidCastException.
        /// </summary>
        static string Mensaje(LorvoNo.Services.Remote.RemoteResponseDTO respuesta) => ((OrquestadorResponse)respuesta.Datos).mensaje;

        [Fact]
        public async Task The_mocks_relationships_and_purchase_replies_can_be_read()
        {
            var mock = new MockOrquestadorServices();
            // Task.WhenAll keeps the order of its tasks, so respuestas[0] is the relationships
            // reply and respuestas[1] the purchase reply.
            var respuestas = await Task.WhenAll(mock.CargaParentescos(), mock.CompraMembresiaCYLAZA(null));
            Assert.Equal("madre", JsonConvert.DeserializeObject<Dictionary<string, string>>(Mensaje(respuestas[0]))["1"]);
            Assert.Equal("folio123", JsonConvert.DeserializeObject<ResponseCylazaMembresia>(Mensaje(respuestas[1])).EstatusCompras[0].folioseguimiento);
        }
    }
}

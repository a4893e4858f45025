/*
 * Request naming an api and an endpoint plus a parametros string; the three-argument constructor
 * sets all three, and the empty one leaves them null.
 */
namespace cylaza.Model
{
    public class OrquestadorRequest
    {
        public string parametros { get; set; }
        public string api { get; set; }
        public string endpoint { get; set; }

        public OrquestadorRequest() { }
        public OrquestadorRequest(string parametros, string api, string endpoint) {
            this.parametros = parametros;
            this.api = api;
            this.endpoint = endpoint;
        }
    }
}

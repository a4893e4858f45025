/*
 * Models an upload reply: a timestamp, response-time and message envelope around a list of Datos.
 * Each Datos reports an integer error with its description, the image name and the document type.
 */
using System.Collections.Generic;

namespace cylaza.Model
{
    public class FileNetUploadResponse
    {
        public string timeStamp { get; set; }
        public List<Datos> datos { get; set; }
        public string tiempoRespuesta { get; set; }
        public string mensaje { get; set; }
    }

    public class Datos
    {
        public int error { get; set; }
        public string descripcion { get; set; }
        public string nombreImagen { get; set; }
        public string tipoDocumento { get; set; }
    }
}

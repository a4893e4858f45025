/*
 * Groups small records. Municipio has an id and name; MessageData has an integer push type and a
 * string body; PushBody has a title, a description and a Notificacion param; and Notificacion has
 * a title, text and a DateTime fecha.
 */
using System;

namespace cylaza.Model
{
    public class Municipio
    {
        public int ID_MUNICIPIO { get; set; }
        public string MUNICIPIO { get; set; }
    }

    public class MessageData
    {
        public int pushtype { get; set; }
        public string pushbody { get; set; }
    }

    public class PushBody 
    {
        public string title { get; set; }
        public string description { get; set; }
        public Notificacion param { get; set;  }
    }

    public class Notificacion
    {
        public string title { get; set; }
        public string txt { get; set; }
        public DateTime fecha { get; set; }
    }
}

/*
 * A membership linked to the current one, as held in Membresia.MembresiasRelacion. It repeats many
 * of Membresia's fields, but here the membership is the string Membresia, the email is correo, pin
 * is a property, and a sales-program name is added.
 */
namespace cylaza.Model
{
    public class MembresiaRelacion
    {
        public int idMembresia { get; set; }
        public string Membresia { get; set; }
        public string Nombre { get; set; }
        public string correo { get; set; }
        public string pin { get; set; }
        public string telTelefono { get; set; }
        public int idSocio { get; set; }
        public string FECHA_NACIMIENTO { get; set; }
        public string FECHA_VIGENCIA { get; set; }
        public int idProgramaVenta { get; set; }
        public string nombreProgramaVenta { get; set; }
        public int Producto { get; set; }
        public string IMG { get; set; }
        public string IMG2 { get; set; }

        public string TelEmergencia { get; set; }
        public string TelContactos { get; set; }
        public string TelSinInternet { get; set; }
        public string TelMedico { get; set; }
    }
}

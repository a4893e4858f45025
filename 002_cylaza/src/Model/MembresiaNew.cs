/*
 * New-membership payload with the holder's names, contact details, RFC, adviser and promotion
 * codes, PIN fields, sex, birth date, id and price. RequestCylazaMembresia sends an array of these
 * as datosmembresia.
 */
namespace cylaza.Model
{
    public class MembresiaNew
    {
        public string NOMBRE { get; set; }
        public string PATERNO { get; set; }
        public string MATERNO { get; set; }
        public string CORREO { get; set; }
        public string RFC { get; set; }
        public string TELEFONO { get; set; }
        public string LADA { get; set; }
        public string CveAsesor { get; set; }
        public string Codigo { get; set; }
        public string REFBANCARIA { get; set; }
        public string CODIGO_PROMOCION { get; set; }
        public int IdProgramaVenta { get; set; }
        /// <summary>
        /// PIN can be assigned only by code in the same assembly, unlike PINA and PINB, which have
        /// public setters.
        /// </summary>
        public string PIN { get; internal set; }
        public string PINA { get; set; }
        public string PINB { get; set; }
        public string USRALTA { get; set; }
        public string SEXO { get; set; }
        public string FECHA_NACIMIENTO { get; set; }
        public long ID_MEMBRESIA { get; set; }
        public double PRECIO { get; set; }
    }
}

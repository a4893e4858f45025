/*
 * Membership purchase request with the buyer's personal and contact data, an optional beneficiary,
 * product and sales-program ids, and receipt objects.
 */
using Newtonsoft.Json.Linq;

namespace cylaza.Model
{
    public class CompraMembresia
    {
        public Beneficiario BENEFICIARIO { get; set; }

        public int TV { get; set; }

        public int NV { get; set; }

        public string FecVigenciaPV { get; set; }

        public string NOMBRE { get; set; }

        public string PATERNO { get; set; }

        public string MATERNO { get; set; }

        public string SEXO { get; set; }

        public string FECHA_NACIMIENTO { get; set; }

        public string CORREO { get; set; }

        public string CORREO_CONFIRMACION { get; set; }

        public string PIN { get; set; }

        public string TELEFONO { get; set; }

        public string LADA { get; set; }

        public string CveAsesor { get; set; }

        public string USRALTA { get; set; }

        public string RFC { get; set; }

        public string CODIGO_PROMOCION { get; set; }

        public int ID_ESTATUS { get; set; }

        public int ID_PRODUCTO { get; set; }
        public int IdProgramaVenta { get; set; }

        public Recibo RECIBO { get; set; }

        public ReciboTienda RECIBO_TIENDA { get; set; }

        public string PINA { get; set; }

        public string PINB { get; set; }

        public string MEMBRESIA { get; set; }

        public bool IsMemberElite { get; set; }

        /// <summary>
        /// Gives eleven text fields an empty string so they start out non-null. SEXO,
        /// FECHA_NACIMIENTO, FecVigenciaPV, CODIGO_PROMOCION, PINA, PINB, MEMBRESIA and the object
        /// fields stay null until they are set.
        /// </summary>
        public CompraMembresia()
        {
            NOMBRE = "";
            PATERNO = "";
            MATERNO = "";
            CORREO = "";
            CORREO_CONFIRMACION = "";
            PIN = "";
            TELEFONO = "";
            LADA = "";
            CveAsesor = "";
            USRALTA = "";
            RFC = "";
        }

    }
}

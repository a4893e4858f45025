/*
 * Beneficiary record tied to a membership and relationship id, with a full name built from its
 * three name parts.
 */
using System;
namespace cylaza.Model
{
    public class Beneficiario
    {
        public int ID_MEMBRESIA { get; set; }

        public int ID_PARENTESCO { get; set; }

        public string NOMBRE { get; set; }

        public string PATERNO { get; set; }

        public string MATERNO { get; set; }

        public string FECHA_NACIMIENTO { get; set; }

        public string USRALTA { get; set; }

        public string NombreCompleto {
            get
            {
                // NOMBRE and PATERNO must be non-null or this throws, while MATERNO may be null.
                // For example, " Ana ", "Ruiz" and null give "Ana  Ruiz " before the outer Trim,
                // which yields "Ana  Ruiz".
                return (NOMBRE.Trim() + "  " + PATERNO.Trim() + " " + MATERNO?.Trim()).Trim() ;
            }
        }
    }

}

/*
 * Coupon as shown to the user. It combines raw fields with read-only display properties: an image
 * name with a fallback, an availability label chosen by classification, a validity text, and
 * redeemed and rated flags.
 */
using System;
namespace cylaza.Model
{
    public class Cupon
    {
        public int Id_Cupon { get; set; }

        private string _url;

        public string Codigo { get; set; }

        public string Descripcion { get; set; }

        public double precio_publico { get; set; }

        public double precio_servicio { get; set; }

        public string descuento { get; set; }

        public int Cupones_Membresia { get; set; }

        public string fecha_vigencia { get; set; }

        public string URL
        {
            get
            {
                // The fallback is applied only when reading, so a null or empty stored value stays
                // as it is.
                if (this._url == null || this._url == "")
                {
                    return "default.jpg";
                }
                else
                {
                    return _url;
                }
            }
            set
            {
                _url = value;
            }
        }

        public string Observaciones { get; set; }

        public string nom1 { get; set; }

        public string nom2 { get; set; }

        public int idProveedor { get; set; }

        public int idSucursal { get; set; }

        public string Clasificacion { get; set; }

        public string Icono { get; set; }

        public string Restricciones { get; set; }

        public int idTipoProveedor { get; set; }

        public int idClasificacion { get; set; }

        public string descuentoSucursal { get; set; }

        public string Disponible
        {
            get
            {
                // The two known classifications put the remaining count into a sentence. For
                // example, "Limitados generales" with Cupones_Membresia 3 gives "Apresúrate nos
                // quedan 3". Any other classification is returned unchanged.
                if (this.Clasificacion == "Limitados generales")
                {
                    return "Apresúrate nos quedan " + Cupones_Membresia;
                }
                else if (this.Clasificacion == "Limitado por membresía")
                {
                    return "Aún tienes disponibles " + Cupones_Membresia;
                }
                else
                {
                    return Clasificacion;
                }
            }
        }

        public string Fecha
        {
            get
            {
                // fecha_vigencia must be non-null and at least ten characters long, or Substring
                // throws. Only its first ten characters are shown after the prefix.
                return "Válido al " + fecha_vigencia.Substring(0, 10);
            }
        }

        public int IdCodigoCupon { get; set; }

        public int idCuponUtilizado { get; set; }

        public int Calificado { get; set; }

        public string Cajeado { get; set; }

        public string FechaCanje { get; set; }

        public bool EsCanjeado
        {
            get
            {
                // The match on "CANJEADO" is exact and case-sensitive. A null or empty Cajeado
                // gives false.
                return !String.IsNullOrEmpty(this.Cajeado) && Cajeado.Equals("CANJEADO");
            }
        }

        public bool EsCalificado
        {
            get
            {
                // Any positive Calificado counts as rated, while zero or a negative value does
                // not.
                return (this.Calificado > 0);
            }
        }
    }
}

/*
 * Holds one provider branch with raw arrays of addresses, contact media, specialties and images,
 * and turns them into display strings. These are an icon file name chosen by provider type,
 * comma-joined specialty, service, discount and phone lists, a distance label, a rating icon, and
 * the first address, schedule and image. Each array-reading property returns an empty string, or
 * false, when its array is null or empty. Direccion, MedioComunicacion and Multimedia are the
 * element types of those arrays.
 */
using System;

namespace cylaza.Model
{
    public class DetalleSucursal
    {
        public int ID_SUCURSAL { get; set; }
        public int ID_PROVEEDOR { get; set; }
        public string NOMBRE_SUCURSAL { get; set; }
        public string NOMBRE_RAZONSOCIAL { get; set; }
        public double DISTANCIA { get; set; }
        public int idTipoProveedor { get; set; }
        public int Afiliacion { get; set; }
        public string Colegios { get; set; }
        public string TrabajoInvestigacion { get; set; }
        public MedioComunicacion[] MEDIOS_COMUNICACION { get; set; }
        public int CALIFICACION { get; set; }
        public Direccion[] DIRECCION { get; set; }
        public Especialidad[] ESPECIALIDADES { get; set; }
        public Multimedia[] URL { get; set; }
        public Especialidad[] ListaEspecialidades { get; set; }
        public Especialidad[] EspecialidadSucursal { get; set; }
        public int PROVEEDOR { get; set; }
        public int TIPO_PROVEEDOR { get; set; }

        public string origen { get; set; }

        public bool TDC { get; set; }
        public string IconoBuscador
        {
            get
            {
                // TDC takes precedence over both type fields, so a TDC branch gets this icon
                // whatever its provider type.
                if (TDC)
                {
                    return "buscadoriconotdc_new.png";
                }

                // A zero TIPO_PROVEEDOR falls back to idTipoProveedor. Values 1 to 4 map to the
                // clinicas, laboratorios, hospitales and farmacias icons, and any other value,
                // including negatives, gets the clinicas icon.
                if (TIPO_PROVEEDOR == 0)
                {
                    // todos
                    // se valida el tipo de proveedor de la platilla producto..
                    if (idTipoProveedor == 1) return "buscadoriconoclinicas.png";
                    if (idTipoProveedor == 2) return "buscadoriconolaboratorios.png";
                    if (idTipoProveedor == 3) return "buscadoriconohospitales.png";
                    if (idTipoProveedor == 4) return "buscadoriconofarmacias.png";
                    return "buscadoriconoclinicas.png";
                }
                else
                {
                    // A nonzero TIPO_PROVEEDOR uses the same table: 3 gives the hospitales icon,
                    // and 7 the clinicas default.
                    if (TIPO_PROVEEDOR == 1) return "buscadoriconoclinicas.png";
                    if (TIPO_PROVEEDOR == 2) return "buscadoriconolaboratorios.png";
                    if (TIPO_PROVEEDOR == 3) return "buscadoriconohospitales.png";
                    if (TIPO_PROVEEDOR == 4) return "buscadoriconofarmacias.png";
                    return "buscadoriconoclinicas.png";

                }
            }
        }
        public string Especialidades
        {
            get
            {
                string texto = "";
                // EspecialidadSucursal wins whenever it is non-null. An empty EspecialidadSucursal
                // returns "" without consulting ListaEspecialidades, which is read only when
                // EspecialidadSucursal is null.
                if (EspecialidadSucursal == null)
                {
                    if (ListaEspecialidades == null || ListaEspecialidades.Length == 0) return "";
                    foreach (Especialidad e in ListaEspecialidades)
                    {
                        // The separator is added only once texto already holds something, so names
                        // A and B join as "A, B".
                        if (texto != "") texto += ", ";
                        texto += e.ESPECIALIDAD;
                    }
                }
                else
                {
                    if (EspecialidadSucursal == null || EspecialidadSucursal.Length == 0) return "";
                    foreach (Especialidad e in EspecialidadSucursal)
                    {
                        if (texto != "") texto += ", ";
                        texto += e.ESPECIALIDAD;
                    }
                }

                return texto;
            }
        }
        public string Servicios
        {
            get
            {
                // Reads ESPECIALIDADES, the same array Descuentos uses, not either of the two
                // arrays behind Especialidades.
                if (ESPECIALIDADES == null || ESPECIALIDADES.Length == 0) return "";
                string texto = "";
                foreach (Especialidad e in ESPECIALIDADES)
                {
                    if (texto != "") texto += ", ";
                    texto += e.ESPECIALIDAD;
                }
                return texto;
            }
        }

        public string Descuentos
        {
            get
            {
                // Only non-empty discounts are listed, with a separator between them.
                if (ESPECIALIDADES == null || ESPECIALIDADES.Length == 0) return "";
                string texto = "";
                foreach (Especialidad e in ESPECIALIDADES)
                {
                    // Entries with null or empty DESCUENTO add nothing, not even a separator, so
                    // "10%", null, "5%" give "10%, 5%".
                    if (!String.IsNullOrEmpty(e.DESCUENTO))
                    {
                        if (texto != "") texto += ", ";
                        texto += e.DESCUENTO;
                    }
                }
                return texto;
            }
        }

        public string DistanciaStr
        {
            get
            {
                // Values below 1 are multiplied by 1000 and labelled "m"; others stay as they are
                // and are labelled "Km". So 0.35 gives "350.00 m" and 2.5 gives "2.50 Km", with
                // the decimal separator taken from the current culture.
                if (DISTANCIA < 1) return (DISTANCIA * 1000).ToString("0.00") + " m"; else return DISTANCIA.ToString("0.00") + " Km";
            }
        }

        public string IconoCalificacion
        {
            get
            {
                // A positive rating builds the file name from its number, so 3 gives
                // "calificacion3.png". Zero or a negative value gives "calificacion5.png", and no
                // upper bound is checked.
                if (CALIFICACION > 0)
                    return "calificacion" + CALIFICACION.ToString() + ".png";
                else
                    return "calificacion5.png";
            }
        }
        public string Direccion
        {
            get
            {
                if (DIRECCION == null || DIRECCION.Length == 0) return "";
                // Only the first address is used, and only its CALLE, without numbers, colonia or
                // city.
                return DIRECCION[0].CALLE;
            }
        }

        public bool TieneHorarios
        {
            get
            {
                if (DIRECCION == null || DIRECCION.Length == 0) return false;
                // Both a null and an empty HORARIO count as having no schedule.
                return DIRECCION[0].HORARIO != null && DIRECCION[0].HORARIO != "";
            }
        }

        public string Horarios
        {
            get
            {
                if (DIRECCION == null || DIRECCION.Length == 0) return "";
                // Unlike TieneHorarios, this returns HORARIO as stored, so it can be null when the
                // first address has no schedule.
                return DIRECCION[0].HORARIO;
            }
        }
        public string Telefonos
        {
            get
            {
                // Joins every MEDIO with ", " in array order, whatever its ID_TIPOC.
                if (MEDIOS_COMUNICACION == null || MEDIOS_COMUNICACION.Length == 0) return "";
                string texto = "";
                foreach (MedioComunicacion m in MEDIOS_COMUNICACION)
                {
                    if (texto != "") texto += ", ";
                    texto += m.MEDIO;
                }
                return texto;
            }
        }
        public string ImagenPrincipal
        {
            get
            {
                if (URL == null || URL.Length == 0) return "";
                // Returns only URLImagen1 of the first entry; the other image slots and URLVideo
                // are ignored.
                return URL[0].URLImagen1;
            }
        }

    }

    /// <summary>
    /// Element type of DetalleSucursal.DIRECCION, of which DetalleSucursal reads only CALLE and
    /// HORARIO.
    /// </summary>
    public class Direccion
    {
        public int ID_SUCURSAL { get; set; }
        public string CALLE { get; set; }
        public string CIUDAD { get; set; }
        public string NUMEROINT { get; set; }
        public string NUMEROEXT { get; set; }
        public string CP { get; set; }
        public int ID_ESTADO { get; set; }
        public string ESTADO { get; set; }
        public int ID_MUNICIPIO { get; set; }
        public string MUNICIPIO { get; set; }
        public int ID_COLONIA { get; set; }
        public string COLONIA { get; set; }
        public double EJEX { get; set; }
        public double EJEY { get; set; }
        public string HORARIO { get; set; }
        public Multimedia[] URL { get; set; }
    }

    /// <summary>
    /// Element type of DetalleSucursal.MEDIOS_COMUNICACION; Telefonos reads only MEDIO.
    /// </summary>
    public class MedioComunicacion
    {
        public int ID_TIPOC { get; set; }
        public string MEDIO { get; set; }
        public string DESCUENTO { get; set; }
        public string CVEEXTENSION { get; set; }
    }

    /// <summary>
    /// One video and five image URL strings, used as the element type of both DetalleSucursal.URL
    /// and Direccion.URL.
    /// </summary>
    public class Multimedia
    {
        public string URLVideo { get; set; }
        public string URLImagen1 { get; set; }
        public string URLImagen2 { get; set; }
        public string URLImagen3 { get; set; }
        public string URLImagen4 { get; set; }
        public string URLImagen5 { get; set; }
    }
}

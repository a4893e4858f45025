/*
 * Describes a membership card product and turns its benefits into text. Beneficio gives the first
 * benefit's description, and BeneficiosTexto lists the remaining ones as dash-prefixed lines, so
 * together they split the first benefit from the others.
 */
using System;

namespace cylaza.Model
{
    public class Tarjeta
    {
        public string NOMBRE { get; set; }
        public int ID { get; set; }
        public string IMAGEN { get; set; }
        public double PRECIO { get; set; }
        public int Producto { get; set; }
        public int TV { get; set; }
        public int NV { get; set; }
        public string FecVigenciaPV { get; set; }
        public Beneficio[] BENEFICIOS { get; set; }
        public string Beneficio
        {
            get
            {
                if (BENEFICIOS == null || BENEFICIOS.Length == 0) return "";
                return BENEFICIOS[0].dscBeneficio;
            }
        }
        public string BeneficiosTexto
        {
            get
            {
                if (BENEFICIOS == null || BENEFICIOS.Length == 0) return "";
                string texto = "";
                bool primer = true;
                foreach (Beneficio ben in BENEFICIOS)
                {
                    // The first entry is skipped, so benefits A, B and C give "- B\n- C", and a
                    // single benefit gives "".
                    if (primer) primer = false;
                    else
                    {
                        if (texto != "") texto += "\n";
                        texto += "- " + ben.dscBeneficio;
                    }
                }
                return texto;

            }
        }
        public string IMAGEN_PROC
        {
            get
            {
                if (IMAGEN == null) return "";
                // Same rewrite as DetalleCompra.IMAGEN_PROC: every "https" substring becomes
                // "http", and a null IMAGEN gives "".
                return IMAGEN.Replace("https", "http");
            }
        }

    }
}

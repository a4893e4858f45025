/*
 * Holds one purchase line with price, discount and ID-upload flags, and derives a discounted
 * balance, a third of it and an adjusted image URL. Clone makes a shallow copy, and three display
 * fields are excluded from JSON.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace cylaza.Model
{
    public class DetalleCompra : ICloneable
    {
        public int Index { get; set; }
        public bool FrontINEUploaded { get; set; }
        public bool BackINEUploaded { get; set; }
        public double Descuento { get; set; }
        public string Tipo { get; set; }
        public int IPV { get; set; }
        public string NOMBRE { get; set; }
        public int ID { get; set; }
        public string IMAGEN { get; set; }
        public double PRECIO { get; set; }
        public string fecVigencia { get; set; }
        public int Producto { get; set; }
        public int TV { get; set; }
        public int NV { get; set; }
        public CompraMembresia Datos { get; set; }

        public double precioDes { get; set; }

        public Membresia MEMBRESIA { get; set; }

        public bool valido { get; set; }
        public string IMAGEN_PROC
        {
            get
            {
                if (IMAGEN == null) return "";
                // Replace swaps every "https" anywhere in the string, not only the scheme.
                return IMAGEN.Replace("https", "http");
            }
        }

        public double Saldo
        {
            get
            {
                // With Tipo null the full price is returned. "%" treats Descuento as a percentage,
                // and any other non-null Tipo treats it as a fixed amount. For example, PRECIO
                // 1000 with Descuento 10 gives 900 for "%" and 990 otherwise.
                if (Tipo == null)
                    return PRECIO;
                else if (Tipo == "%")
                    return PRECIO * (1 - (Descuento / 100));
                else
                    return PRECIO - Descuento;
            }
        }

        /// <summary>
        /// No rounding is applied: 900 gives 300, and 1000 gives 333.33 with more digits.
        /// </summary>
        public double SaldoMeses => Saldo / 3;

        public object Clone()
        {
            // MemberwiseClone copies one level deep, so the clone shares the same Datos and
            // MEMBRESIA objects as the source.
            return MemberwiseClone();
        }

        [JsonIgnore]
        public string BackgroundColor { get; set; }
        [JsonIgnore]
        public string TextColor { get; set; }
        [JsonIgnore]
        public bool isDownloaded { get; set; }
    }
}

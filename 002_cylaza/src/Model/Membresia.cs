/*
 * Holds a signed-in membership's card, holder, phone and benefit data, plus related memberships,
 * members and insured beneficiaries. From these it derives three values: a guest flag, whether a
 * particular benefit id is present, and the card number grouped in blocks of four. pin is a public
 * field, unlike the other data members, which are properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cylaza.ViewModels;

namespace cylaza.Model
{
    public class Membresia
    {
        public string pin;
        public int idMembresia { get; set; }
        public string EMAIL { get; set; }
        public string telTelefono { get; set; }
        public int idSocio { get; set; }
        public string Sexo { get; set; }
        public string id_tiposocio { get; set; }
        public string NO_TARJETA { get; set; }
        public string NOMBRE_TARJETA { get; set; }
        public string FECHA_NACIMIENTO { get; set; }
        public string FECHA_VIGENCIA { get; set; }
        public int idProgramaVenta { get; set; }
        public int Producto { get; set; }
        public string IMG { get; set; }
        public string IMG2 { get; set; }

        public string TelEmergencia { get; set; }
        public string TelContactos { get; set; }
        public string TelSinInternet { get; set; }
        public string TelMedico { get; set; }

        public string nombreSocio { get; set; }
        public string apellidoMSocio { get; set; }
        public string apellidoPSocio { get; set; }

        public Beneficio[] BENEFICIOS { get; set; }
        public bool Renovacion { get; set; }
        public MembresiaRelacion[] MembresiasRelacion { get; set; }
        public Beneficiario[] Socios { get; set; }
        public List<BeneficiarioSeguro> BeneficiariosSeguro { get; set; }

        /// <summary>
        /// A zero idMembresia, which is also the value on a freshly constructed instance, marks the
        /// membership as a guest.
        /// </summary>
        public bool Invitado => idMembresia == 0;

        public bool banMuestraCupones { get; set; }

        public bool BeneficioDesc
        {
            get
            {
                // Scans BENEFICIOS in order and stops with true at the first ID_Beneficio equal to
                // 128; a null or empty array gives false.
                if (BENEFICIOS == null || BENEFICIOS.Length == 0) return false;
                foreach(Beneficio b in BENEFICIOS)
                {
                    if (b.ID_Beneficio == 128)
                        return true;
                }
                return false;
            }
        }
        // Numero de membresia con el que accedio, Formateado
        public string NUMERO
        {
            get
            {
                if (NO_TARJETA != null)
                {
                    int numCuadros = 0;
                    int index = 0;
                    int tamaño = 4;

                    string numFormateado = String.Empty;
                    // Below four characters, Length % 4 equals Length, so the whole number comes
                    // back ungrouped, and an empty number gives "".
                    if (NO_TARJETA.Length < 4)
                    {
                        numFormateado = NO_TARJETA.Substring(0, NO_TARJETA.Length % 4);
                    }
                    else if (NO_TARJETA.Length >= 4)
                    {
                        // Each full block of four gets a trailing space, so "1234567890" builds
                        // "1234 5678 " here.
                        numCuadros = (NO_TARJETA.Length / 4);
                        for (int i = 0; i < numCuadros; i++)
                        {
                            numFormateado += NO_TARJETA.Substring(index, tamaño) + " ";
                            index = index + 4;
                        }

                        // Leftover digits follow with no space, giving "1234 5678 90". When the
                        // length is a multiple of four, such as 8, the result ends with a trailing
                        // space: "1234 5678 ".
                        if (NO_TARJETA.Length % 4 > 0)
                        {
                            numFormateado += NO_TARJETA.Substring(index, NO_TARJETA.Length - index);
                        }
                    }
                    return numFormateado;
                }
                else
                    return String.Empty;
            }
        }

        public void LogOut()
        {
        }
    }
}

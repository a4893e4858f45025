/*
 * Stands in for the remote orchestrator service with canned replies. Each member awaits a fixed
 * Task.Delay of one or three seconds and then returns a RemoteResponseDTO whose Datos is an
 * OrquestadorResponse. That response is built in one of two ways: by deserializing hand-written
 * JSON text with Newtonsoft, or directly through the RespuestaExitosa helper. Any list or record
 * payload travels as JSON text inside mensaje, so a caller parses twice: once for the envelope and
 * once for mensaje. The members share no state. Most ignore their arguments, and several ids
 * repeat across replies so that multi-step flows in the app line up.
 */
using LorvoNo.Constants;
using LorvoNo.Services.Remote;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using cylaza.Model;

namespace cylaza.Services.Orquestador
{
    public partial class MockOrquestadorServices : IOrquestadorService
    {



        /// <summary>
        /// All six arguments are ignored; after three seconds the reply is the generic success
        /// envelope with mensaje "OK". Error is not assigned, so it keeps whatever value
        /// RemoteResponseDTO starts with.
        /// </summary>
        public async Task<RemoteResponseDTO> ActualizaMembresia(int idMembresia, string email, string telefono, string pinActual, string pinNuevo, string FechaNaci)
        {
            // The awaited delay gives the caller a real asynchronous continuation and a visible
            // wait, so loading indicators get exercised. No cancellation token is taken, so the
            // three seconds always elapse in full.
            await Task.Delay(3000);
            // In the verbatim pieces a doubled quote yields one quote character. The text comes
            // out as an object with error false and mensaje "OK", with line breaks that Newtonsoft
            // treats as whitespace.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            // The JSON text is parsed on every call, after the delay. If the literal were
            // malformed, JsonConvert would throw and the exception would reach the caller as a
            // faulted task, not as an error value.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Builds the same "OK" envelope as ActualizaMembresia. The phone id, member id, PINs and
        /// birth date are accepted but never read, so no combination of values can produce a
        /// failure.
        /// </summary>
        public async Task<RemoteResponseDTO> ActualizaDatosMembresia(int idMembresia, string email, string telefono, int idTelefono, int idSocio, string pinActual, string pinNuevo, string FechaNaci)
        {
            // Three-second pause, matching the other membership update.
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            // Error is left unassigned here too. Callers that branch on Error see
            // RemoteResponseDTO's starting value, not ErrorCode.NO_ERROR.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Unlike the neighbouring members, this reply reports failure: error is true, mensaje is
        /// "OK", and no beneficiary list comes back. Any caller that checks the error flag takes
        /// its failure branch for every idMembresia.
        /// </summary>
        public async Task<RemoteResponseDTO> ObtieneBeneficiarios(int idMembresia)
        {
            await Task.Delay(3000);
            // The variable is named respuesta rather than respuestaExitosa because error is set to
            // true in this text.
            string respuesta = "{\n" +
                "    " + @"""error"" : true," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuesta)
            };
        }

        /// <summary>
        /// The new beneficiary's names, email, birth date and PIN are not checked. Empty or null
        /// strings still produce the "OK" reply after three seconds.
        /// </summary>
        public async Task<RemoteResponseDTO> AltaBeneficiarios(int idMembresia, string nombre, string apellidoPaterno, string apellidoMaterno, string correo, string fechaNacimiento, string PIN)
        {
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// The Activo flag is ignored along with every other argument, so activating and
        /// deactivating a beneficiary produce the same success reply.
        /// </summary>
        public async Task<RemoteResponseDTO> ActualizaBeneficiarios(int idSocio, string nombre, string apellidoPaterno, string apellidoMaterno, string correo, string fechaNacimiento, string PIN, bool Activo)
        {
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// None of the filters or coordinates is read. Every search returns the same branch list,
        /// whatever state, municipality, type, specialty, position, membership or valTDC is passed
        /// in.
        /// </summary>
        public async Task<RemoteResponseDTO> BuscaProveedores(int id_Estado, int id_Municipio, int id_Tipo, int id_Especialidad, double Latitud, double Longitud, int idMembresia, int valTDC)
        {
            await Task.Delay(3000);
            // mensaje is a JSON string whose content is itself a JSON array. Inside the verbatim
            // literal, \"" becomes \" in the text, which the outer parse turns back into a plain
            // quote. The entries are in ascending DISTANCIA order, and several share one distance
            // and the same Lat/Lon. Each entry carries nombre_sucursal, ID_SUCURSAL, DISTANCIA, a
            // TipoProveedor of 1 or 2, and Lat/Lon. ID_SUCURSAL 39188 is the same branch that
            // DetalleSucursales and CuponesSucursal describe.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
                @"""[
        {
            \""nombre_sucursal\"": \""Pachuca Plaza Bella\"",
            \""ID_SUCURSAL\"": 13370,
            \""DISTANCIA\"": 0.087,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.1140379,
            \""Lon\"": -98.7471312
        },
        {
            \""nombre_sucursal\"": \""Edificio Coahuila\"",
            \""ID_SUCURSAL\"": 40110,
            \""DISTANCIA\"": 0.369,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1169284,
            \""Lon\"": -98.7441751
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 19962,
            \""DISTANCIA\"": 0.394,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.117147,
            \""Lon\"": -98.7440614
        },
        {
            \""nombre_sucursal\"": \""JUAN CAMPOS LUNA\"",
            \""ID_SUCURSAL\"": 36886,
            \""DISTANCIA\"": 0.394,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.117147,
            \""Lon\"": -98.7440614
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 19954,
            \""DISTANCIA\"": 0.499,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1186608,
            \""Lon\"": -98.7492454
        },
        {
            \""nombre_sucursal\"": \""Laboratorio Coahuila Suc. Revolución\"",
            \""ID_SUCURSAL\"": 12943,
            \""DISTANCIA\"": 0.562,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.116921,
            \""Lon\"": -98.741992
        },
        {
            \""nombre_sucursal\"": \""Dr. Mario Luis Torres Navarro\"",
            \""ID_SUCURSAL\"": 26857,
            \""DISTANCIA\"": 0.614,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.118686,
            \""Lon\"": -98.742724
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 27880,
            \""DISTANCIA\"": 0.621,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1164852,
            \""Lon\"": -98.7412095
        },
        {
            \""nombre_sucursal\"": \""DM Consultorios Medicos\"",
            \""ID_SUCURSAL\"": 39194,
            \""DISTANCIA\"": 0.696,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1085283,
            \""Lon\"": -98.746597
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 24347,
            \""DISTANCIA\"": 0.762,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1149535,
            \""Lon\"": -98.7395781
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 42929,
            \""DISTANCIA\"": 0.841,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1080069,
            \""Lon\"": -98.743293299999991
        },
        {
            \""nombre_sucursal\"": \""Mtra. Laura Ortiz Delgado\"",
            \""ID_SUCURSAL\"": 39188,
            \""DISTANCIA\"": 0.883,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1179222,
            \""Lon\"": -98.7391065
        },
        {
            \""nombre_sucursal\"": \""Torre Prisma\"",
            \""ID_SUCURSAL\"": 40010,
            \""DISTANCIA\"": 0.889,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1071189,
            \""Lon\"": -98.7492795
        },
        {
            \""nombre_sucursal\"": \""FISIOMEDICA\"",
            \""ID_SUCURSAL\"": 42940,
            \""DISTANCIA\"": 0.951,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1168012,
            \""Lon\"": -98.7380201
        },
        {
            \""nombre_sucursal\"": \""CONSULTORIO PARTICULAR\"",
            \""ID_SUCURSAL\"": 41681,
            \""DISTANCIA\"": 0.996,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1208722,
            \""Lon\"": -98.7398838
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 20723,
            \""DISTANCIA\"": 1.054,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.121207,
            \""Lon\"": -98.739467
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 9357,
            \""DISTANCIA\"": 1.061,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.112816,
            \""Lon\"": -98.7568
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 27881,
            \""DISTANCIA\"": 1.108,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.117513,
            \""Lon\"": -98.7366694
        },
        {
            \""nombre_sucursal\"": \""Innovadent\"",
            \""ID_SUCURSAL\"": 42942,
            \""DISTANCIA\"": 1.153,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1170155,
            \""Lon\"": -98.7576359
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 19914,
            \""DISTANCIA\"": 1.22,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.122456,
            \""Lon\"": -98.738538
        },
        {
            \""nombre_sucursal\"": \""Dr. Pedro Ernesto Fuentes\"",
            \""ID_SUCURSAL\"": 19919,
            \""DISTANCIA\"": 1.221,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.122581,
            \""Lon\"": -98.738649
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 9146,
            \""DISTANCIA\"": 1.222,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1255804,
            \""Lon\"": -98.7447753
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 19935,
            \""DISTANCIA\"": 1.277,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1185756,
            \""Lon\"": -98.7353388
        },
        {
            \""nombre_sucursal\"": \""Suc. Teletón\"",
            \""ID_SUCURSAL\"": 12866,
            \""DISTANCIA\"": 1.305,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.1116709,
            \""Lon\"": -98.734821700000012
        },
        {
            \""nombre_sucursal\"": \""CEDIC\"",
            \""ID_SUCURSAL\"": 20975,
            \""DISTANCIA\"": 1.395,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.12086,
            \""Lon\"": -98.735196
        },
        {
            \""nombre_sucursal\"": \""DRA. SOFIA MORALES\"",
            \""ID_SUCURSAL\"": 20027,
            \""DISTANCIA\"": 1.604,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1158921,
            \""Lon\"": -98.7315646
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 36885,
            \""DISTANCIA\"": 1.604,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1158921,
            \""Lon\"": -98.7315646
        },
        {
            \""nombre_sucursal\"": \""Laboratorio Coahuila Suc. Centro\"",
            \""ID_SUCURSAL\"": 12946,
            \""DISTANCIA\"": 1.618,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.121359,
            \""Lon\"": -98.733066
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 9297,
            \""DISTANCIA\"": 1.693,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.0998099,
            \""Lon\"": -98.7497452
        },
        {
            \""nombre_sucursal\"": \""Patio Tulancingo\"",
            \""ID_SUCURSAL\"": 13455,
            \""DISTANCIA\"": 1.699,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.121085,
            \""Lon\"": -98.732066
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 22690,
            \""DISTANCIA\"": 1.706,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.120682,
            \""Lon\"": -98.731804
        },
        {
            \""nombre_sucursal\"": \""Laboratorio Coahuila Suc. Valle San Javier\"",
            \""ID_SUCURSAL\"": 12944,
            \""DISTANCIA\"": 1.875,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.098479,
            \""Lon\"": -98.751405
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 39767,
            \""DISTANCIA\"": 2.124,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1129817,
            \""Lon\"": -98.7266347
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 40102,
            \""DISTANCIA\"": 2.124,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1129817,
            \""Lon\"": -98.7266347
        },
        {
            \""nombre_sucursal\"": \""Suc. Pachuca\"",
            \""ID_SUCURSAL\"": 12851,
            \""DISTANCIA\"": 2.267,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.128748,
            \""Lon\"": -98.731085
        },
        {
            \""nombre_sucursal\"": \""Medica del Futuro Suc. Mineral de la Reforma\"",
            \""ID_SUCURSAL\"": 22329,
            \""DISTANCIA\"": 2.308,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.1029144,
            \""Lon\"": -98.7649657
        },
        {
            \""nombre_sucursal\"": \""Laboratorio Coahuila Suc. Luis Donaldo Colosio\"",
            \""ID_SUCURSAL\"": 12945,
            \""DISTANCIA\"": 2.383,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.1016525,
            \""Lon\"": -98.7648684
        },
        {
            \""nombre_sucursal\"": \""Suc. Chacon\"",
            \""ID_SUCURSAL\"": 22223,
            \""DISTANCIA\"": 2.394,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.1031476,
            \""Lon\"": -98.7661325
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 19907,
            \""DISTANCIA\"": 2.483,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.104889,
            \""Lon\"": -98.768152
        },
        {
            \""nombre_sucursal\"": \""Dental 360\"",
            \""ID_SUCURSAL\"": 42946,
            \""DISTANCIA\"": 2.65,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1102882,
            \""Lon\"": -98.721969899999991
        },
        {
            \""nombre_sucursal\"": \""360 Nutrición and Psicología\"",
            \""ID_SUCURSAL\"": 42945,
            \""DISTANCIA\"": 2.65,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1102882,
            \""Lon\"": -98.721969899999991
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 42941,
            \""DISTANCIA\"": 2.674,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1016612,
            \""Lon\"": -98.768290999999991
        },
        {
            \""nombre_sucursal\"": \""INTERMEDICA\"",
            \""ID_SUCURSAL\"": 36884,
            \""DISTANCIA\"": 2.902,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.109995,
            \""Lon\"": -98.774158
        },
        {
            \""nombre_sucursal\"": \""Consultorio Particular\"",
            \""ID_SUCURSAL\"": 42943,
            \""DISTANCIA\"": 2.954,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1103574,
            \""Lon\"": -98.774727399999989
        },
        {
            \""nombre_sucursal\"": \""Hospital Intermédica\"",
            \""ID_SUCURSAL\"": 24257,
            \""DISTANCIA\"": 3.119,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1100654,
            \""Lon\"": -98.7762784
        },
        {
            \""nombre_sucursal\"": \""Hospital Intermédica\"",
            \""ID_SUCURSAL\"": 24263,
            \""DISTANCIA\"": 3.119,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1100654,
            \""Lon\"": -98.7762784
        },
        {
            \""nombre_sucursal\"": \""Hospital Intermédica\"",
            \""ID_SUCURSAL\"": 24253,
            \""DISTANCIA\"": 3.119,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1100654,
            \""Lon\"": -98.7762784
        },
        {
            \""nombre_sucursal\"": \""Hospital Intermédica\"",
            \""ID_SUCURSAL\"": 24262,
            \""DISTANCIA\"": 3.135,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.1099666,
            \""Lon\"": -98.776413
        },
        {
            \""nombre_sucursal\"": \""Gran Patio Pachuca\"",
            \""ID_SUCURSAL\"": 22389,
            \""DISTANCIA\"": 3.294,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.1128954,
            \""Lon\"": -98.7783145
        },
        {
            \""nombre_sucursal\"": \""Suc. Centro de Especialidades Pachuca\"",
            \""ID_SUCURSAL\"": 31627,
            \""DISTANCIA\"": 3.756,
            \""TipoProveedor\"": 2,
            \""Lat\"": 20.0902539,
            \""Lon\"": -98.7715409
        },
        {
            \""nombre_sucursal\"": \""360 Nutricion & Psicologia\"",
            \""ID_SUCURSAL\"": 42883,
            \""DISTANCIA\"": 3.865,
            \""TipoProveedor\"": 1,
            \""Lat\"": 20.0963103,
            \""Lon\"": -98.7155504
        }
    ]""
}";

            // After the envelope is parsed, mensaje still holds the array as text, so the caller
            // deserializes it a second time to get the branches. Error is not assigned.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Coupon redemption takes one second rather than three. The id, code and code id are
        /// ignored.
        /// </summary>
        public async Task<RemoteResponseDTO> CanjeaCupon(int id, string Codigo, int idCodigoCupon)
        {
            await Task.Delay(1000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            // This member sets Error.No to ErrorCode.NO_ERROR explicitly. A caller that tests
            // Error therefore gets a definite success value here, which the membership update
            // members above do not supply.
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Calificacion and Comentario are never range-checked or read. A rating of zero, a
        /// negative rating or a null comment still yields the one-second "OK" reply with NO_ERROR.
        /// </summary>
        public async Task<RemoteResponseDTO> CalificaCupon(int idSucursal, int idProveedor, int idSocio, int idCuponUtilizado, int Calificacion, string Comentario)
        {
            await Task.Delay(1000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Only the plain "OK" text comes back for the saved-coupon lookup, with no coupon record
        /// in mensaje, whatever idSocio is given.
        /// </summary>
        public async Task<RemoteResponseDTO> ObtieneCuponGuardado(int idSocio)
        {
            await Task.Delay(1000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Deleting any used-coupon id succeeds after one second, including ids that no earlier
        /// GuardaCupon call produced.
        /// </summary>
        public async Task<RemoteResponseDTO> EliminaCupon(int idCuponUtilizado)
        {
            await Task.Delay(1000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// The compraMembresia object is never read. The reply reports a completed purchase:
        /// mensaje holds a nested object with a message, a null exception, a validity timestamp and
        /// estatus "completed".
        /// </summary>
        public async Task<RemoteResponseDTO> CompraMembresia(CompraMembresia compraMembresia)
        {
            await Task.Delay(3000);
            // The nested object is written one line at a time. Each line's inner quotes use the
            // \"" form so they stay escaped inside the outer mensaje string, and the closing
            // @"}""" piece ends both the inner object and the mensaje string.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""{" + "\n" +
                "    " + @"\""mensaje\"": \""Membresia Adquirida.\""," + "\n" +
                "    " + @"\""excepcion\"": null," + "\n" +
                "    " + @"\""fecVigencia\"":\""2014-05-26T11: 02: 45-05: 00\""," + "\n" +
                "    " + @"\""estatus\"":\""completed\""" + "\n" +
                @"}""" + "\n" +
                "}";

            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Returns one featured coupon, IdCupon 13852 with DISTANCIA 0.0, for every state and
        /// valTDC. DetalleCupones answers with the same coupon id, so a flow that lists featured
        /// coupons and then asks for their details stays consistent.
        /// </summary>
        public async Task<RemoteResponseDTO> CuponesDestacados(int idEstado, int valTDC)
        {
            await Task.Delay(1000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
@"""[
    {
        \""IdCupon\"": 13852,
        \""DISTANCIA\"": 0.0
    }
]""
}";

            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// All five ids are ignored. The reply lists two coupons with the same Codigo, discount
        /// text and expiry. Inside each coupon the idProveedor and idSucursal fields are 0; the
        /// branch is identified through the one-element Ubicacion array instead.
        /// </summary>
        public async Task<RemoteResponseDTO> CuponesSucursal(int idProveedor, int idSucursal, int idMembresia, int idAplicacion, int valTDC)
        {
            await Task.Delay(3000);
            // Each JSON line is a separate verbatim piece followed by "\n", so the escaped inner
            // array keeps its indentation. The text before the first \"" opens the mensaje string,
            // and the final @"]""" piece closes it.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""[" + "\n" +
                @"    {" + "\n" +
                @"        \""Id_Cupon\"": 10390," + "\n" +
                @"        \""Codigo\"": \""13728\""," + "\n" +
                @"        \""Descripcion\"": \""Consulta - Psicología\""," + "\n" +
                @"        \""precio_publico\"": 0.0000," + "\n" +
                @"        \""precio_servicio\"": 0.0000," + "\n" +
                @"        \""descuento\"": \""$400\""," + "\n" +
                @"        \""Cupones_Membresia\"": 1," + "\n" +
                @"        \""fecha_vigencia\"": \""2020-12-31T23:59:59\""," + "\n" +
                @"        \""Restricciones\"": \""Válido al presentar tu membresía digital o física. El tabulador de la consulta, NO ampara procedimientos y los mismos serán informados en razón al costo y alcance adicional a la consulta, por el médico o proveedor antes de su aplicación. Los mismos deberán ser liquidados, de acuerdo a las políticas del proveedor.\""," + "\n" +
                @"        \""URL\"": \""https://media.example/imagenes/familia/fami18.jpg\""," + "\n" +
                @"        \""Observaciones\"": \""\""," + "\n" +
                @"        \""nom1\"": \""\""," + "\n" +
                @"        \""nom2\"": \""ORTIZ DELGADO LAURA\""," + "\n" +
                @"        \""idProveedor\"": 0," + "\n" +
                @"        \""idSucursal\"": 0," + "\n" +
                @"        \""Clasificacion\"": \""Ilimitados\""," + "\n" +
                @"        \""Ubicacion\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""IdSucursal\"": 39188," + "\n" +
                @"                \""NomSucursal\"": \""Mtra. Laura Ortiz Delgado\""," + "\n" +
                @"                \""Longitud\"": -98.7391065," + "\n" +
                @"                \""Latitud\"": 20.1179222" + "\n" +
                @"            }" + "\n" +
                @"        ]," + "\n" +
                @"        \""idTipoProveedor\"": 0," + "\n" +
                @"        \""idClasificacion\"": 0" + "\n" +
                @"    }," + "\n" +
                @"    {" + "\n" +
                @"        \""Id_Cupon\"": 10391," + "\n" +
                @"        \""Codigo\"": \""13728\""," + "\n" +
                @"        \""Descripcion\"": \""Consulta - Psicoterapia Psicoanalítica\""," + "\n" +
                @"        \""precio_publico\"": 0.0000," + "\n" +
                @"        \""precio_servicio\"": 0.0000," + "\n" +
                @"        \""descuento\"": \""$400\""," + "\n" +
                @"        \""Cupones_Membresia\"": 1," + "\n" +
                @"        \""fecha_vigencia\"": \""2020-12-31T23:59:59\""," + "\n" +
                @"        \""Restricciones\"": \""Válido al presentar tu membresía digital o física. El tabulador de la consulta, NO ampara procedimientos y los mismos serán informados en razón al costo y alcance adicional a la consulta, por el médico o proveedor antes de su aplicación. Los mismos deberán ser liquidados, de acuerdo a las políticas del proveedor.\""," + "\n" +
                @"        \""URL\"": \""https://media.example/imagenes/familia/fami14.jpg\""," + "\n" +
                @"        \""Observaciones\"": \""\""," + "\n" +
                @"        \""nom1\"": \""\""," + "\n" +
                @"        \""nom2\"": \""ORTIZ DELGADO LAURA\""," + "\n" +
                @"        \""idProveedor\"": 0," + "\n" +
                @"        \""idSucursal\"": 0," + "\n" +
                @"        \""Clasificacion\"": \""Ilimitados\""," + "\n" +
                @"        \""Ubicacion\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""IdSucursal\"": 39188," + "\n" +
                @"                \""NomSucursal\"": \""Mtra. Laura Ortiz Delgado\""," + "\n" +
                @"                \""Longitud\"": -98.7391065," + "\n" +
                @"                \""Latitud\"": 20.1179222" + "\n" +
                @"            }" + "\n" +
                @"        ]," + "\n" +
                @"        \""idTipoProveedor\"": 0," + "\n" +
                @"        \""idClasificacion\"": 0" + "\n" +
                @"    }" + "\n" +
                @"]""" + "\n" +
                "}";
            // Error stays unassigned for this member, as it does in most of the three-second
            // members above.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Unlinking always succeeds after three seconds, whatever the membership id.
        /// </summary>
        public async Task<RemoteResponseDTO> DesvinculaCuenta(int idMembresia)
        {
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            // The same "OK" envelope as the membership updates, with Error left unassigned.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// ListadoCupones is never touched, so an empty list or a null list both return the same
        /// single coupon. The coupon's Ubicacion array is empty and its idSucursal is 0, so no
        /// branch location can be resolved from this reply.
        /// </summary>
        public async Task<RemoteResponseDTO> DetalleCupones(int idMembresia, List<int> ListadoCupones)
        {
            await Task.Delay(1000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
               @"""[
    {
        \""Id_Cupon\"": 13852,
        \""Codigo\"": \""14828\"",
        \""Descripcion\"": \""Descuento y Beneficio Comercial - Servicios Varios\"",
        \""precio_publico\"": 0.0000,
        \""precio_servicio\"": 0.0000,
        \""descuento\"": \""10-15%\"",
        \""Cupones_Membresia\"": 1,
        \""fecha_vigencia\"": \""2021-03-10T00:00:00\"",
        \""Restricciones\"": \""Compras a través de WhatsApp 55 00000005 o 55  00000005. Envío gratis en la CDMX al realizar compras mayores a $1,500 vía WhatsApp. No aplica con otras promociones ni descuentos.\"",
        \""URL\"": \""https://media.example/imagenes/jovenes_sonriendo/17_joven_sonrriendo.jpg\"",
        \""Observaciones\"": \""15% de descuento en precio de lista más ramillete de globos latex con helio de regalo al realizar compra vía WhatsApp. 10% de descuento en pre venta del 10 de Mayo vía WhatsApp.\"",
        \""nom1\"": \""\"",
        \""nom2\"": \""FLOR SHOP\"",
        \""idProveedor\"": 14828,
        \""idSucursal\"": 0,
        \""Clasificacion\"": \""Ilimitados\"",
        \""Ubicacion\"": [],
        \""idTipoProveedor\"": 2,
        \""idClasificacion\"": 3
    }
]""
}";
            // Error is set to NO_ERROR, in line with the other one-second coupon members.
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Returns detail for a single branch no matter which ids, coordinates or avanzado flag are
        /// passed. avanzado defaults to 0, and the delegating members supply 0, 1 or their own
        /// value, which this body never reads. BuscaProveedoresManual, BuscaProveedoresPalabra,
        /// DetalleAvanzadoSucursales and DetalleSucursalesSAR all end up here.
        /// </summary>
        public async Task<RemoteResponseDTO> DetalleSucursales(int[] ListadoSucursales, double EJEX, double EJEY, byte avanzado = 0)
        {
            await Task.Delay(3000);
            // mensaje holds a one-element array whose branch has nested arrays for address,
            // contact channels, specialties, images, languages and a TEXTO block. Most TEXTO
            // fields are null. Judging by the values, EJEX in DIRECCION carries the longitude and
            // EJEY the latitude. The specialty ids 143 and 580 match those that
            // CargaEspecialidades returns.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""[" + "\n" +
                @"    {" + "\n" +
                @"        \""ID_SUCURSAL\"": 39188," + "\n" +
                @"        \""ID_PROVEEDOR\"": 13728," + "\n" +
                @"        \""NOMBRE_SUCURSAL\"": \""Mtra. Laura Ortiz Delgado\""," + "\n" +
                @"        \""NOMBRE_RAZONSOCIAL\"": \""ORTIZ DELGADO LAURA\""," + "\n" +
                @"        \""DISTANCIA\"": 0.849," + "\n" +
                @"        \""idTipoProveedor\"": 1," + "\n" +
                @"        \""Afiliacion\"": 2," + "\n" +
                @"        \""Colegios\"": null," + "\n" +
                @"        \""TrabajoInvestigacion\"": null," + "\n" +
                @"        \""CALIFICACION\"": 0," + "\n" +
                @"        \""DIRECCION\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""ID_SUCURSAL\"": 0," + "\n" +
                @"                \""CALLE\"": \""Av. Ejemplo 100, Periodista, Hidalgo, Pachuca De Soto C.P.42060\""," + "\n" +
                @"                \""CIUDAD\"": null," + "\n" +
                @"                \""NUMEROINT\"": \""\""," + "\n" +
                @"                \""NUMEROEXT\"": \""\""," + "\n" +
                @"                \""CP\"": \""42060\""," + "\n" +
                @"                \""ID_ESTADO\"": 13," + "\n" +
                @"                \""ESTADO\"": \""HIDALGO\""," + "\n" +
                @"                \""ID_MUNICIPIO\"": 1165," + "\n" +
                @"                \""MUNICIPIO\"": \""PACHUCA DE SOTO\""," + "\n" +
                @"                \""ID_COLONIA\"": 55285," + "\n" +
                @"                \""COLONIA\"": \""PERIODISTA\""," + "\n" +
                @"                \""EJEX\"": -98.7391065," + "\n" +
                @"                \""EJEY\"": 20.1179222," + "\n" +
                @"                \""HORARIO\"": \""L a V de 9:30 a 19:30 hrs\""" + "\n" +
                @"            }" + "\n" +
                @"        ]," + "\n" +
                @"        \""MEDIOS_COMUNICACION\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""ID_TIPOC\"": 2," + "\n" +
                @"                \""DESCRIPCION\"": \""OFICINAS CENTRALES\""," + "\n" +
                @"                \""MEDIO\"": \""01 (55) 0000 0003\""" + "\n" +
                @"            }" + "\n" +
                @"        ]," + "\n" +
                @"        \""ESPECIALIDADES\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""ID_ESPECIALIDAD\"": 143," + "\n" +
                @"                \""ESPECIALIDAD\"": \""PSICOLOGÍA\""," + "\n" +
                @"                \""DESCUENTO\"": \""$400\""" + "\n" +
                @"            }," + "\n" +
                @"            {" + "\n" +
                @"                \""ID_ESPECIALIDAD\"": 580," + "\n" +
                @"                \""ESPECIALIDAD\"": \""PSICOTERAPIA PSICOANALÍTICA\""," + "\n" +
                @"                \""DESCUENTO\"": \""$400\""" + "\n" +
                @"            }" + "\n" +
                @"        ]," + "\n" +
                @"        \""CONTACTOS\"": []," + "\n" +
                @"        \""URL\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""URLVideo\"": \""\""," + "\n" +
                @"                \""URLImagen1\"": \""https://imagenes.example/cirugia-general/Consulta+Cirugi%CC%81a+General/Consulta+de+Gastrocirugi%CC%81a/Consulta+de+Gastrocirugi%CC%81a1.jpg\""," + "\n" +
                @"                \""URLImagen2\"": \""https://imagenes.example/psicologia/Consulta+de+Psicologi%CC%81a/Consulta+familiar/Consulta+familiar1.jpg\""," + "\n" +
                @"                \""URLImagen3\"": \""https://imagenes.example/pruebas-diagnosticas/TAC/TAC+Columna+(Cualquier+Region+4+Cuerpos+Vertebrales)/TAC+Columna+(Cualquier+Region+4+Cuerpos+Vertebrales)2.jpg\""," + "\n" +
                @"                \""URLImagen4\"": \""https://imagenes.example/atencion-domiciliaria/Enfermeria+a+Domicilio/Servicio+de+Enfermera+General+12+hrs+Turn/Enfermera+General.jpg\""," + "\n" +
                @"                \""URLImagen5\"": \""\""" + "\n" +
                @"            }" + "\n" +
                @"        ]," + "\n" +
                @"        \""IDIOMAS\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""DESCRIPCION\"": \""Español Latino\""" + "\n" +
                @"            }" + "\n" +
                @"        ]," + "\n" +
                @"        \""TEXTO\"": [" + "\n" +
                @"            {" + "\n" +
                @"                \""X\"": 13728," + "\n" +
                @"                \""R1\"": null," + "\n" +
                @"                \""R2\"": null," + "\n" +
                @"                \""R3\"": null," + "\n" +
                @"                \""R4\"": \""https://imagenes.example/doctoresgenericos/doctor20.jpg\""," + "\n" +
                @"                \""R5\"": \""7938970\""," + "\n" +
                @"                \""Ex1\"": null," + "\n" +
                @"                \""Ex2\"": null," + "\n" +
                @"                \""Ex3\"": null," + "\n" +
                @"                \""Ex4\"": null," + "\n" +
                @"                \""Ex5\"": null," + "\n" +
                @"                \""Ed1\"": null," + "\n" +
                @"                \""Ed2\"": null," + "\n" +
                @"                \""Ed3\"": null," + "\n" +
                @"                \""Ed4\"": null," + "\n" +
                @"                \""Ed5\"": null," + "\n" +
                @"                \""I1\"": null," + "\n" +
                @"                \""I2\"": null," + "\n" +
                @"                \""I3\"": null," + "\n" +
                @"                \""I4\"": null," + "\n" +
                @"                \""I5\"": null" + "\n" +
                @"            }" + "\n" +
                @"        ]" + "\n" +
                @"    }" + "\n" +
                @"]""" + "\n" +
                "}";
            // As with the other branch replies, the caller must parse mensaje again to reach the
            // branch object. Error is not assigned.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Saving a coupon always yields the same Id_Cupon_Utilizado, whatever coupon, membership
        /// or member is passed. The Codigo in the reply matches the one DetalleCupones reports for
        /// coupon 13852.
        /// </summary>
        public async Task<RemoteResponseDTO> GuardaCupon(int idCupon, int idMembresia, int idSocio)
        {
            await Task.Delay(1000);
            // The inner object is built from mixed literals. The verbatim piece opens the mensaje
            // string and the object. The regular-string piece "\"" then supplies the plain quote
            // that closes mensaje, and the last "}" closes the envelope.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
               @"""{
    \""Id_Cupon_Utilizado\"": 246972," +
                "\n" +
@"    \""Codigo\"": \""14828\""" + "\n" +
"}" + "\"\n" +
"}";

            // NO_ERROR is set explicitly, like the other one-second coupon members.
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// The credentials are not checked; every login gets the same member profile after three
        /// seconds. Error.No is the one value here that depends on the input.
        /// </summary>
        public async Task<RemoteResponseDTO> Login(LoginData loginData)
        {
            await Task.Delay(3000);
            // mensaje carries a full member profile as escaped JSON: membership and member ids,
            // card data and images, contact phone numbers, a BENEFICIOS array, empty Beneficiarios
            // and MembresiasRelacion arrays, and Renovacion false. The idMembresia, idSocio and
            // idProgramaVenta values reappear in ValidaCodigo and ConsultaMembresiaFacturable.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
               @"""{
    \""idMembresia\"": 12617443,
    \""EMAIL\"": \""usuario.demo@correo.example\"",
    \""telTelefono\"": \""5555555555\"",
    \""idSocio\"": 58501534,
    \""Sexo\"": \""M\"",
    \""id_tiposocio\"": \""TITULAR\"",
    \""NO_TARJETA\"": \""0738041600003561    \"",
    \""NOMBRE_TARJETA\"": \""Carlos Medina Ruiz\"",
    \""FECHA_NACIMIENTO\"": \""21 / 03 / 1993\"",
    \""FECHA_VIGENCIA\"": \""01 / 05 / 2025\"",
    \""idProgramaVenta\"": 955,
    \""Producto\"": 27,
    \""IMG\"": \""https://media.example/tarjetas_nuevas/black_cylaza_450.png\"",
    \""IMG2\"": \""https://media.example/tarjetas_nuevas/reverso_tarjetablack_cylaza.png\"",
    \""TelEmergencia\"": \""5500000001\"",
    \""TelContactos\"": \""5500000002\"",
    \""TelSinInternet\"": \""5500000003\"",
    \""TelMedico\"": \""5500000004\"",
    \""BENEFICIOS\"": [
        {
            \""ID_Beneficio\"": 1,
            \""nomBeneficio\"": \""COORDINACION DE UN SERVICIO DE AMBULANCIA GRATIS\"",
            \""dscBeneficio\"": \""ENVÍO GRATIS AL AÑO DE UNA AMBULANCIA EN CASO DE URGENCIA REAL\""
        },
        {
            \""ID_Beneficio\"": 2,
            \""nomBeneficio\"": \""ASESORIA MEDICA TELEFONICA\"",
            \""dscBeneficio\"": \""ASESORÍA MÉDICA TELEFÓNICA 24 X 7\""
        },
        {
            \""ID_Beneficio\"": 3,
            \""nomBeneficio\"": \""RED DE REFERENCIAS MEDICAS\"",
            \""dscBeneficio\"": \""SERVICIO DE REFERENCIAS MÉDICAS\""
        },
        {
            \""ID_Beneficio\"": 4,
            \""nomBeneficio\"": \""COORDINACION DE MEDICOS A DOMICILIO\"",
            \""dscBeneficio\"": \"" MÉDICOS A DOMICILIO LAS 24 HRS\""
        },
        {
            \""ID_Beneficio\"": 9,
            \""nomBeneficio\"": \""COBERTURA INDIVIDUAL\"",
            \""dscBeneficio\"": \""BENEFICIOS NO TRASFERIBLES\""
        },
        {
            \""ID_Beneficio\"": 17,
            \""nomBeneficio\"": \""COORDINACION DE AMBULANCIA CON COSTO PREFERENCIAL\"",
            \""dscBeneficio\"": \""SERVICIO DE AMBULANCIA A UN COSTO PREFERENCIAL\""
        },
        {
            \""ID_Beneficio\"": 20,
            \""nomBeneficio\"": \""ASESORIA MEDICA NUTRICIONAL\"",
            \""dscBeneficio\"": \""ASESORIA NUTRICIONAL TELEFÓNICA, LOS 365 DÍAS\""
        },
        {
            \""ID_Beneficio\"": 21,
            \""nomBeneficio\"": \""ASISTENCIA EMOCIONAL\"",
            \""dscBeneficio\"": \""ASISTENCIA EMOCIONAL TELEFÓNICA CONFIDENCIAL\""
        },
        {
            \""ID_Beneficio\"": 37,
            \""nomBeneficio\"": \""RED DENTAL\"",
            \""dscBeneficio\"": \""ACCESO DENTAL, LA MEJOR RED ODONTOLÓGICA\""
        },
        {
            \""ID_Beneficio\"": 38,
            \""nomBeneficio\"": \""RED OFTALMOLOGICA\"",
            \""dscBeneficio\"": \""VISIÓN FOCAL, LA RED DE SERVICIOS Y PROCEDIMIENTOS OFTALMOLÓGICOS\""
        },
        {
            \""ID_Beneficio\"": 39,
            \""nomBeneficio\"": \""RED DE DESCUENTOS TDC\"",
            \""dscBeneficio\"": \""DESCUENTOS EN ESTABLECIMIENTOS COMERCIALES CON LA RED TDC\""
        },
        {
            \""ID_Beneficio\"": 123,
            \""nomBeneficio\"": \""MV ASISTENCIA FUNERARIA\"",
            \""dscBeneficio\"": \""SERVICIO FUNERARIO, INHUMACION O CREMACIÓN. RECOLECCION DEL CUERPO, TRASLADO NIV NACIONAL,ARREGLO ESTÉTICO, SALA DE VELACION 30 PERSONAS EN CIRCULACION O DOMICILIO SIN COSTO ADIC, SERV DE TANATOLOGIA, ASESORIA JURÍDICA TESTAMENTARIA VIA TEL.TIEMPO DE ESPERA 90 DIAS EN ENFERMADADES PREEXISTENTES O FASE TERMINAL.MAYORES A 70 AÑOS TIEMPO DE ESPERA 90 DIAS EXEPTUANDO MUERTE ACCIDENTAL.PARA INHUMACIÓN SERV DE EMBALSAMADO,ATAUD METALICO, TRASLADO EN CARROZA.PARA CREMACIÓN URNA BÁSICA Y SERV DE CREMACIÓN\""
        },
        {
            \""ID_Beneficio\"": 128,
            \""nomBeneficio\"": \""MV CUPONES DESTACADOS APP\"",
            \""dscBeneficio\"": \""CUPONES CON PROMOCIONES ESPECIALES PARA APP MÓVIL\""
        },
        {
            \""ID_Beneficio\"": 133,
            \""nomBeneficio\"": \""MV CONSULTAS MÉDICAS $450\"",
            \""dscBeneficio\"": \""CONSULTA CON MÉDICOS ESPECIALISTAS A PRECIO FIJO DE $450\""
        },
        {
            \""ID_Beneficio\"": 146,
            \""nomBeneficio\"": \""CLUB FARMALEAL\"",
            \""dscBeneficio\"": \""CLUB FARMALEAL MEDICAMENTOS AL MEJOR PRECIO DEL MERCADO, 5 POR CIENTO DE DESCUENTO, SOBRE PRECIO PUBLICO\""
        },
        {
            \""ID_Beneficio\"": 152,
            \""nomBeneficio\"": \""MV SEGURO DENTAL 1 PLAN BASICO\"",
            \""dscBeneficio\"": \""CUBRE 2 PROCEDIMIENTOS. POLIZA DE SEGURO 010039000000910\""
        },
        {
            \""ID_Beneficio\"": 161,
            \""nomBeneficio\"": \""MV POLIZA 4\"",
            \""dscBeneficio\"": \"">>SEGURO DE ACIDENTES PERSONALES. MUERTE ACCIDENTAL $200,000 APLICA DE 12 A 70 AÑOS, PERDIDA DE MIEMBROS POR ACCIDENTE ESCALA B $200,000 REEMBOLSO DE GASTOS MEDICOS POR ACCIDENTE $25,000 APLICAN DE 0 A 70 AÑOS COBERTURAS A NIVEL NACIONAL. LAS MEMBRESIAS NO SON ACUMULABLES. POLIZA DE SEGURO 2510030152192<<\""
        },
        {
            \""ID_Beneficio\"": 238,
            \""nomBeneficio\"": \""CONCIERGE CITA MEDICA GENERICA\"",
            \""dscBeneficio\"": \""SERVICIO DE PROGRAMACION DE CITAS MEDICAS\""
        },
        {
            \""ID_Beneficio\"": 239,
            \""nomBeneficio\"": \""CONCIERGE LABORATORIO GENERICO\"",
            \""dscBeneficio\"": \""SERVICIO DE PROGRAMACION DE CITAS DE LABORATORIO\""
        },
        {
            \""ID_Beneficio\"": 240,
            \""nomBeneficio\"": \""CONCIERGE CUPON MEDICO SIN COSTO\"",
            \""dscBeneficio\"": \""CUPON MEDICO CONCIERGE SIN COSTO\""
        },
        {
            \""ID_Beneficio\"": 241,
            \""nomBeneficio\"": \""CONCIERGE CUPON TDCONSENTIDO SIN COSTO\"",
            \""dscBeneficio\"": \""CONCIERGE CUPON TDCONSENTIDO SIN COSTO\""
        }
    ],
    \""Beneficiarios\"": [],
    \""MembresiasRelacion\"": [],
    \""Renovacion\"": false
}""
}";

            // Error.No is 1 when Email contains the substring tested here and 0 otherwise. String
            // Contains compares ordinally, so a different letter case does not match. Datos still
            // carries the full success profile in both cases, so a caller has to check Error
            // before trusting Datos. For example, an address without that substring gives No 0.
            return new RemoteResponseDTO
            {
                Error = new Error { No = ((loginData.Email.Contains("facebook")) ? 1 : 0) },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// The catalog reply is an array holding one object whose Estados list has a single state.
        /// Because of that array wrapper, callers index the first element before reading Estados.
        /// </summary>
        public async Task<RemoteResponseDTO> ObtenCatalogos()
        {
            await Task.Delay(1000);
            String respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
               @"""[
    {
        \""Estados\"": [
            {
                \""ID_ESTADO\"": 1,
                \""ESTADO\"": \""AGUASCALIENTES\""
            }
        ]
    }
]""
}";
            // Error is not assigned for the catalog reply.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// The email argument is not read or echoed. The reply always has the same idMembresia and
        /// Email, a numeric Codigo and a PinMem string, nested as escaped text inside mensaje.
        /// </summary>
        public async Task<RemoteResponseDTO> Recupera(string email)
        {
            await Task.Delay(3000);
            string respuesta = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
@"""{
    \""idMembresia\"": 12617443,
    \""Email\"": \""usuario.demo@correo.example\"",
    \""Codigo\"": 123456,
    \""PinMem\"": \""123456\"",
}""
}";
            // The envelope has error false, but Error is not assigned here.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuesta)
            };
        }

        /// <summary>
        /// All four values are ignored, and registration always succeeds after three seconds with
        /// NO_ERROR. Registro delegates here, so both members behave the same way.
        /// </summary>
        public async Task<RemoteResponseDTO> RegistroMembresia(string membresia, string email, string pin, string celular)
        {
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""OK""" + "\n" +
                "}";
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Offers two plans. Plan 3312 costs more and lists every benefit of plan 3311 plus extra
        /// policy benefits. Plan 3311's id, name, image and price reappear in ValidaCodigo's
        /// discounted offer.
        /// </summary>
        public async Task<RemoteResponseDTO> TiposMembresia()
        {
            await Task.Delay(3000);
            // The final piece is the verbatim @"}" rather than a regular literal. Both forms yield
            // the same single closing brace, so the envelope text is unchanged.
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""[" + "\n" +
                @"        {" + "\n" +
                @"            \""id\"": 3311," + "\n" +
                @"            \""nombre\"": \""TOTAL ASSIST PYME BASICO\""," + "\n" +
                @"            \""precio\"": 185.0," + "\n" +
                @"            \""IMG\"": \""https://tarjetas.example/tarjetas/tar_APP_MH_TotalAssist_fte.png\""," + "\n" +
                @"            \""idProducto\"": 49," + "\n" +
                @"            \""beneficios\"": [" + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 1," + "\n" +
                @"                    \""nomBeneficio\"": \""COORDINACION DE UN SERVICIO DE AMBULANCIA GRATIS\""," + "\n" +
                @"                    \""dscBeneficio\"": \""ENVÍO GRATIS AL AÑO DE UNA AMBULANCIA EN CASO DE URGENCIA REAL\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 2," + "\n" +
                @"                    \""nomBeneficio\"": \""ASESORIA MEDICA TELEFONICA\""," + "\n" +
                @"                    \""dscBeneficio\"": \""ASESORÍA MÉDICA TELEFÓNICA 24 X 7\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 3," + "\n" +
                @"                    \""nomBeneficio\"": \""RED DE REFERENCIAS MEDICAS\""," + "\n" +
                @"                    \""dscBeneficio\"": \""SERVICIO DE REFERENCIAS MÉDICAS\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 4," + "\n" +
                @"                    \""nomBeneficio\"": \""COORDINACION DE MEDICOS A DOMICILIO\""," + "\n" +
                @"                    \""dscBeneficio\"": \"" MÉDICOS A DOMICILIO LAS 24 HRS\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 5," + "\n" +
                @"                    \""nomBeneficio\"": \""MH POLIZA 3 GENERICA\""," + "\n" +
                @"                    \""dscBeneficio\"": \""MUERTE ACCIDENTAL $110,000 APLICA DE 12 A 70 AÑOS, PERDIDA DE MIEMBROS POR ACCIDENTE ESCALA B $30,000, REEMBOLSO DE GASTOS FUNERARIOS POR ACCIDENTE $30,000, REEMBOLSO DE GASTOS MEDICOS POR ACCIDENTE $20,000. APLICAN DE 0 A 70 AÑOS A PARTIR DEL 01 DE ABRIL 2019. COBERTURAS A NIVEL NACIONAL. LAS MEMBRESIAS NO SON ACUMULABLES. NUMERO DE POLIZA 5110030000016\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 128," + "\n" +
                @"                    \""nomBeneficio\"": \""MV CUPONES DESTACADOS APP\""," + "\n" +
                @"                    \""dscBeneficio\"": \""CUPONES CON PROMOCIONES ESPECIALES PARA APP MÓVIL\""" + "\n" +
                @"                }" + "\n" +
                @"            ]" + "\n" +
                @"        }," + "\n" +
                @"        {" + "\n" +
                @"            \""id\"": 3312," + "\n" +
                @"            \""nombre\"": \""TOTAL ASSIST PYME INTEGRAL\""," + "\n" +
                @"            \""precio\"": 346.0," + "\n" +
                @"            \""IMG\"": \""https://tarjetas.example/tarjetas/tar_APP_MH_TotalAssist_fte.png\""," + "\n" +
                @"            \""idProducto\"": 50," + "\n" +
                @"            \""beneficios\"": [" + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 1," + "\n" +
                @"                    \""nomBeneficio\"": \""COORDINACION DE UN SERVICIO DE AMBULANCIA GRATIS\""," + "\n" +
                @"                    \""dscBeneficio\"": \""ENVÍO GRATIS AL AÑO DE UNA AMBULANCIA EN CASO DE URGENCIA REAL\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 2," + "\n" +
                @"                    \""nomBeneficio\"": \""ASESORIA MEDICA TELEFONICA\""," + "\n" +
                @"                    \""dscBeneficio\"": \""ASESORÍA MÉDICA TELEFÓNICA 24 X 7\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 3," + "\n" +
                @"                    \""nomBeneficio\"": \""RED DE REFERENCIAS MEDICAS\""," + "\n" +
                @"                    \""dscBeneficio\"": \""SERVICIO DE REFERENCIAS MÉDICAS\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 4," + "\n" +
                @"                    \""nomBeneficio\"": \""COORDINACION DE MEDICOS A DOMICILIO\""," + "\n" +
                @"                    \""dscBeneficio\"": \"" MÉDICOS A DOMICILIO LAS 24 HRS\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 5," + "\n" +
                @"                    \""nomBeneficio\"": \""MH POLIZA 3 GENERICA\""," + "\n" +
                @"                    \""dscBeneficio\"": \""MUERTE ACCIDENTAL $110,000 APLICA DE 12 A 70 AÑOS, PERDIDA DE MIEMBROS POR ACCIDENTE ESCALA B $30,000, REEMBOLSO DE GASTOS FUNERARIOS POR ACCIDENTE $30,000, REEMBOLSO DE GASTOS MEDICOS POR ACCIDENTE $20,000. APLICAN DE 0 A 70 AÑOS A PARTIR DEL 01 DE ABRIL 2019. COBERTURAS A NIVEL NACIONAL. LAS MEMBRESIAS NO SON ACUMULABLES. NUMERO DE POLIZA 5110030000016\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 128," + "\n" +
                @"                    \""nomBeneficio\"": \""MV CUPONES DESTACADOS APP\""," + "\n" +
                @"                    \""dscBeneficio\"": \""CUPONES CON PROMOCIONES ESPECIALES PARA APP MÓVIL\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 148," + "\n" +
                @"                    \""nomBeneficio\"": \""MV POLIZA CORPORATIVA 200,000\""," + "\n" +
                @"                    \""dscBeneficio\"": \"">>MUERTE ACCIDENTAL $200,000 PERDIDA DE MIEMBROS 200,000 REEMBOLSO GASTOS MEDICOS 25,000 DEDUCIBLE $500, PAGO DIRECTO<<\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 153," + "\n" +
                @"                    \""nomBeneficio\"": \""MV POLIZA 2\""," + "\n" +
                @"                    \""dscBeneficio\"": \""MUERTE ACCIDENTAL $100,000 APLICA DE 12 A 70 AÑOS PERDIDA DE MIEMBROS POR ACCIDENTE ESCALA B $30,000 REEMBOLSO DE GASTOS FUNERARIOS POR ACCIDENTE $30,000 APLICAN DE 0 A 70 AÑOS. COBERTURAS A NIVEL NACIONAL. LAS MEMBRESIAS NO SON ACUMULABLES.\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 156," + "\n" +
                @"                    \""nomBeneficio\"": \""MV POLIZA 5\""," + "\n" +
                @"                    \""dscBeneficio\"": \""SEGURO DE ACCIDENTES PERSONALES. MUERTE ACCIDENTAL $200,000 APLICA DE 12 A 70 AÑOS PERDIDA DE MIEMBROS POR ACCIDENTE ESCALA B $30,000 REEMBOLSO DE GASTOS FUNERARIOS POR ACCIDENTE $30,000 REEMBOLSO DE GASTOS MEDICOS POR ACCIDENTE $20,000 APLICAN DE 0 A 70 AÑOS A PARTIR DEL 01 DE ABRIL 2019. COBERTURAS A NIVEL NACIONAL. LAS MEMBRESIAS NO SON ACUMULABLES. POLIZA DE SEGURO 2510030041865\""" + "\n" +
                @"                }," + "\n" +
                @"                {" + "\n" +
                @"                    \""ID_Beneficio\"": 159," + "\n" +
                @"                    \""nomBeneficio\"": \""MH POLIZA 5\""," + "\n" +
                @"                    \""dscBeneficio\"": \""SEGURO DE ACCIDENTES PERSONALES. MUERTE ACCIDENTAL $200,000 APLICA DE 12 A 70 AÑOS PERDIDA DE MIEMBROS POR ACCIDENTE ESCALA B $30,000 REEMBOLSO DE GASTOS FUNERARIOS POR ACCIDENTE $30,000 REEMBOLSO DE GASTOS MEDICOS POR ACCIDENTE $20,000 APLICAN DE 0 A 70 AÑOS. COBERTURAS A NIVEL NACIONAL. LAS MEMBRESIAS NO SON ACUMULABLES. POLIZA DE SEGURO 2510030074730\""" + "\n" +
                @"                }" + "\n" +
                @"            ]" + "\n" +
                @"        }" + "\n" +
                @"    ]""" + "\n" +
                @"}";
            // NO_ERROR is set explicitly, so callers can rely on Error for this reply.
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// Every address gets the same answer: mensaje holds the text "1" and Error is NO_ERROR. A
        /// caller reads its verdict from mensaje, because error stays false for every input.
        /// </summary>
        public async Task<RemoteResponseDTO> ValidaCorreo(string correo)
        {
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"": ""1""" + "\n" +
                "}";

            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        ///-----------------------------------------
        //SEGURO DE VIDA
        ///-----------------------------------------
        public async Task<RemoteResponseDTO> CargaParentescos()
        {
            // mensaje is escaped text for an object whose keys are numeric strings mapped to
            // relationship names, four pairs in all. Callers that need integer ids must convert
            // the keys themselves.
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
@"""{
    \""1\"": \""madre\"",
    \""2\"": \""padre\"",
    \""3\"": \""hermano\"",
    \""4\"": \""tio\"",
}""
}";
            // Error is left unassigned for the relationship catalog.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// detalleCompra is ignored. The reply holds an EstatusCompras array with one purchase
        /// marked "Exitoso", idError 0 and status "1", plus folio, membership and payment reference
        /// fields filled with fixed text.
        /// </summary>
        public async Task<RemoteResponseDTO> CompraMembresiaCYLAZA(RequestCylazaMembresia detalleCompra)
        {
            await Task.Delay(3000);
            string respuestaExitosa = "{\n" +
                "    " + @"""error"" : false," + "\n" +
                "    " + @"""mensaje"":" + "\n" +
               @"""{
\""EstatusCompras\"":[
{
    \""folioseguimiento\"": \""folio123\"",
    \""membresia\"": \""000000111101\"",
    \""estatusCompra\"": \""Exitoso\"",
    \""NombreTitular\"": \""jose \"",
    \""FechVigencia\"": \""tio\"",
    \""correo\"": \""tio\"",
    \""idError\"": 0,
    \""order_id\"": \""tio\"",
    \""status\"": \""1\"",
    \""ReferenciaOpenPay\"": \""tio\"",
    \""Pago\"": \""tio\""
    }
]
}"""+ "\n" +
"}";

            // The closing """ piece ends the mensaje string, and the trailing "\n" + "}" closes
            // the envelope. Error is not assigned.
            return new RemoteResponseDTO
            {
                Datos = Newtonsoft.Json.JsonConvert.DeserializeObject<OrquestadorResponse>(respuestaExitosa)
            };
        }

        /// <summary>
        /// The only member that returns a CDNConfig instead of a RemoteResponseDTO. After three
        /// seconds it parses a small object whose App.AppVersion is fixed, so any version
        /// comparison made by the caller always sees the same value.
        /// </summary>
        public async Task<CDNConfig> GetDataVersion()
        {
            await Task.Delay(3000);
            // Newtonsoft fills CDNConfig only through member names that match the JSON keys. A key
            // with no matching member is skipped by default rather than raising an error, and the
            // matching member then keeps its default value.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<CDNConfig>("{\"App\": {\"AppVersion\" : \"5.5.1.5\"} }");
        }

        /// <summary>
        /// Wraps a fixed mensaje the way the other members do: error false and Error.No NO_ERROR.
        /// </summary>
        private static RemoteResponseDTO RespuestaExitosa(string mensaje)
        {
            // Builds the OrquestadorResponse directly instead of parsing JSON. The mensaje text is
            // therefore not validated here: a syntax slip in a payload only shows up when the
            // caller parses mensaje. Because the payload is not nested inside another JSON string,
            // its quotes are plain rather than escaped.
            return new RemoteResponseDTO
            {
                Error = new Error { No = ErrorCode.NO_ERROR },
                Datos = new OrquestadorResponse { error = false, mensaje = mensaje }
            };
        }

        /// <summary>
        /// The token and the esHuawei flag are ignored; registering a notification token always
        /// answers "OK" after one second.
        /// </summary>
        public async Task<RemoteResponseDTO> AgregaTokenFBTitular(int idSocio, string tokenFB, bool esHuawei)
        {
            await Task.Delay(1000);
            return RespuestaExitosa("OK");
        }

        /// <summary>
        /// Same reply as RegistroMembresia, which takes the same four values.
        /// </summary>
        public Task<RemoteResponseDTO> Registro(string membresia, string email, string pin, string celular)
        {
            // Has no delay of its own. The returned task is RegistroMembresia's, so the caller
            // sees that member's three-second wait and its NO_ERROR reply.
            return RegistroMembresia(membresia, email, pin, celular);
        }

        /// <summary>
        /// Linking any two membership ids succeeds, including linking a membership to itself.
        /// </summary>
        public async Task<RemoteResponseDTO> AsociaMembresia(int idMembresiaPrincipal, int idMembresia)
        {
            await Task.Delay(3000);
            return RespuestaExitosa("OK");
        }

        /// <summary>
        /// Returns one insured beneficiary, with idSocio spliced in as a bare JSON number. An int
        /// always renders as digits with an optional minus sign, so the text stays valid JSON:
        /// idSocio 58501534 yields "idSocio": 58501534, and -1 yields "idSocio": -1.
        /// </summary>
        public async Task<RemoteResponseDTO> ObtieneBeneficiarioSeguro(int idSocio)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"[
    {
        ""idBeneficiarioSeguro"": 1,
        ""idSocio"": " + idSocio + @",
        ""nombre"": ""ANA"",
        ""apellidoPaterno"": ""MEDINA"",
        ""apellidoMaterno"": ""RUIZ"",
        ""fechaNacimiento"": ""1995/05/03"",
        ""genero"": 2,
        ""parentesco"": 9,
        ""descparentesco"": ""CONYUGE""
    }
]");
        }

        /// <summary>
        /// None of the beneficiary data is stored. A later ObtieneBeneficiarioSeguro call still
        /// returns its single fixed entry, not the one added here.
        /// </summary>
        public async Task<RemoteResponseDTO> AltaBeneficiarioSeguro(int idMembresia, int idSocio, string nombre, string apellidoPaterno, string apellidoMaterno, DateTime fechaNacimiento, int idGenero, int idParentesco)
        {
            await Task.Delay(3000);
            return RespuestaExitosa("OK");
        }

        /// <summary>
        /// The state, municipality and type are ignored; the same two specialties come back.
        /// </summary>
        public async Task<RemoteResponseDTO> CargaEspecialidades(int idEstado, int idMunicipio, int idTipo)
        {
            await Task.Delay(1000);
            // The two specialty ids match the ESPECIALIDADES entries in DetalleSucursales, so a
            // specialty picked from this list resolves to the same ids in the branch detail.
            return RespuestaExitosa(@"[
    { ""ID_ESPECIALIDAD"": 143, ""ESPECIALIDAD"": ""PSICOLOGÍA"", ""DESCUENTO"": ""20%"" },
    { ""ID_ESPECIALIDAD"": 580, ""ESPECIALIDAD"": ""PSICOTERAPIA PSICOANALÍTICA"", ""DESCUENTO"": ""20%"" }
]");
        }

        /// <summary>
        /// The searches and detail variants answer with the DetalleSucursales branch list.
        /// </summary>
        public Task<RemoteResponseDTO> BuscaProveedoresManual(int idEstado, int idMunicipio, int idEspecialidad, double Latitud, double Longitud, int idAfiliacion, int idMembresia, byte BanOrdena)
        {
            // Delegates with an empty id array and the coordinates, none of which
            // DetalleSucursales reads. The returned task is DetalleSucursales' own, so the caller
            // sees its three-second wait and its single branch. Filters, affiliation and BanOrdena
            // are ignored.
            return DetalleSucursales(new int[0], Latitud, Longitud);
        }

        public Task<RemoteResponseDTO> BuscaProveedoresPalabra(string palabra, double Latitud, double Longitud, int idAfiliacion, int idMembresia)
        {
            // The search word and the other filters are dropped, so every keyword search returns
            // the same single branch as the manual search.
            return DetalleSucursales(new int[0], Latitud, Longitud);
        }

        public Task<RemoteResponseDTO> DetalleAvanzadoSucursales(int[] ListadoSucursales, double EJEX, double EJEY)
        {
            // Passes avanzado 1 to mark the advanced variant. DetalleSucursales ignores that flag,
            // so the advanced and plain detail replies are identical.
            return DetalleSucursales(ListadoSucursales, EJEX, EJEY, 1);
        }

        public Task<RemoteResponseDTO> DetalleSucursalesSAR(int[] ListadoSucursales, double EJEX, double EJEY, byte avanzado)
        {
            // Forwards all four arguments unchanged; the reply is the DetalleSucursales branch
            // whatever avanzado is.
            return DetalleSucursales(ListadoSucursales, EJEX, EJEY, avanzado);
        }

        /// <summary>
        /// Same featured coupon list as CuponesDestacados.
        /// </summary>
        public Task<RemoteResponseDTO> CuponesOferta(int idEstado, int idAfiliacion)
        {
            // Turns the affiliation into the valTDC flag that CuponesDestacados takes. An
            // idAfiliacion equal to Constants.Numbers.AFILIACION_TDC gives 1, and any other value
            // gives 0. CuponesDestacados ignores the flag, so both paths return coupon 13852 after
            // one second.
            return CuponesDestacados(idEstado, idAfiliacion == Constants.Numbers.AFILIACION_TDC ? 1 : 0);
        }

        /// <summary>
        /// Any code is valid: one plan at 20% off, on the membership the mock Login returns.
        /// </summary>
        public async Task<RemoteResponseDTO> ValidaCodigo(string codigo)
        {
            // Every code, including an empty one, is accepted with the same offer after three
            // seconds.
            await Task.Delay(3000);
            // The discount arithmetic is self-consistent: PRECIO 185.0 with Descuento 20.0 and
            // Tipo "%" gives 185 × (1 − 0.20) = 148.0, the precioDes shown. IPV matches Login's
            // idProgramaVenta. ID and NOMBRE match the first plan in TiposMembresia. The MEMBRESIA
            // block repeats the login profile's ids.
            return RespuestaExitosa(@"[
    {
        ""Index"": 0,
        ""Descuento"": 20.0,
        ""Tipo"": ""%"",
        ""IPV"": 955,
        ""NOMBRE"": ""TOTAL ASSIST PYME BASICO"",
        ""ID"": 3311,
        ""IMAGEN"": ""https://tarjetas.example/tarjetas/tar_APP_MH_TotalAssist_fte.png"",
        ""PRECIO"": 185.0,
        ""fecVigencia"": ""2026/05/01"",
        ""Producto"": 27,
        ""TV"": 1,
        ""NV"": 1,
        ""precioDes"": 148.0,
        ""MEMBRESIA"": { ""idMembresia"": 12617443, ""idSocio"": 58501534, ""NO_TARJETA"": ""0738041600003561"", ""NOMBRE_TARJETA"": ""Carlos Medina Ruiz"", ""EMAIL"": ""usuario.demo@correo.example"" },
        ""valido"": true
    }
]");
        }

        public async Task<RemoteResponseDTO> RenuevaMembresia(RenuevaMembresia renuevaMembresia)
        {
            // The renewal argument is ignored. mensaje is an object text with estatus "Completed",
            // a null Excepcion and a validity date, which a caller reads as a finished renewal.
            await Task.Delay(3000);
            return RespuestaExitosa(@"{ ""Mensaje"": ""Membresia Renovada."", ""Excepcion"": null, ""FecVigencia"": ""2026/05/01"", ""Estatus"": ""completed"" }");
        }

        /// <summary>
        /// A store renewal stays incomplete until it is paid at the store.
        /// </summary>
        public async Task<RemoteResponseDTO> RenuevaMembresiaTienda(RenuevaMembresia renuevaMembresia)
        {
            await Task.Delay(3000);
            // Contrast with RenuevaMembresia: Estatus is "in_progress" and FecVigencia is null, so
            // a caller cannot show a new validity date until payment completes.
            return RespuestaExitosa(@"{ ""Mensaje"": ""Membresia Incompleta."", ""Excepcion"": null, ""FecVigencia"": null, ""Estatus"": ""in_progress"" }");
        }

        /// <summary>
        /// Simulates an approved card charge. The reply has a fixed transaction id, an
        /// authorization code, status "completed", a masked card, and the amount taken from pago. A
        /// null pago makes the amount access throw after the delay, and the exception reaches the
        /// caller as a faulted task.
        /// </summary>
        public async Task<RemoteResponseDTO> Cobra(PagoDTO pago)
        {
            await Task.Delay(3000);
            // The amount is formatted with the invariant culture so its decimal separator is
            // always a period. Under a culture that uses a comma, 185.5 would become "185,5",
            // which would not parse as a JSON number. With invariant formatting, 148 becomes 148
            // and 185.5 stays 185.5.
            return RespuestaExitosa(@"{
    ""id"": ""tr0000000000000001"",
    ""authorization"": ""801585"",
    ""status"": ""completed"",
    ""method"": ""card"",
    ""transaction_type"": ""charge"",
    ""amount"": " + pago.amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
    ""order_id"": ""oid-00001"",
    ""card"": { ""id"": ""kqgykn96i7bcs1wwhvgw"", ""brand"": ""visa"", ""card_number"": ""411111XXXXXX1111"" }
}");
        }

        /// <summary>
        /// Simulates a cash-at-store charge. The status is "in_progress", there is no authorization
        /// code, and payment_method carries a payment reference and a barcode image address for the
        /// customer to present. The amount is again echoed with invariant formatting.
        /// </summary>
        public async Task<RemoteResponseDTO> CobraTienda(PagoDTO pago)
        {
            await Task.Delay(3000);
            return RespuestaExitosa(@"{
    ""id"": ""tr0000000000000002"",
    ""status"": ""in_progress"",
    ""method"": ""store"",
    ""transaction_type"": ""charge"",
    ""amount"": " + pago.amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
    ""order_id"": ""oid-00002"",
    ""payment_method"": { ""type"": ""store"", ""reference"": ""1010101234567890"", ""barcode_url"": ""https://sandbox-api.openpay.mx/barcode/1010101234567890"" }
}");
        }

        /// <summary>
        /// No invoice requested yet: Error carries no description.
        /// </summary>
        public async Task<RemoteResponseDTO> ConsultaFactura(string membresia)
        {
            await Task.Delay(1000);
            // The reply is the bare "OK" text with NO_ERROR, and no invoice record is carried in
            // mensaje.
            return RespuestaExitosa("OK");
        }

        /// <summary>
        /// tipoPersona "1" is a natural person, "2" a legal entity; each gets one regime.
        /// </summary>
        public async Task<RemoteResponseDTO> ObtenRegimenFiscalCFDI(string tipoPersona)
        {
            // Only the exact string "2" selects regime 601 for legal entities. Every other value,
            // including "1", an empty string, null or an unknown code, falls to regime 612, so "3"
            // is treated like "1".
            await Task.Delay(1000);
            string regimen = tipoPersona == "2"
                ? @"""idRegimenFiscal"": 1, ""claveRegimenFiscal"": 601, ""descripcionRegimenFiscal"": ""General de Ley Personas Morales"""
                : @"""idRegimenFiscal"": 11, ""claveRegimenFiscal"": 612, ""descripcionRegimenFiscal"": ""Personas Físicas con Actividades Empresariales y Profesionales""";
            // mensaje follows a nested envelope of estatus, timeSpan, mensaje and datos. The
            // chosen regime's three fields are spliced into the first element of regimenCFDI,
            // followed by a usoCFDI list with two uses that are the same for both person types.
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": { ""regimenCFDI"": [ { " + regimen + @",
    ""usoCFDI"": [
        { ""idUsoCFDI"": 3, ""claveUsoCFDI"": ""G03"", ""descripcionRegimenFiscal"": """", ""usoCFDI"": ""Gastos en general"" },
        { ""idUsoCFDI"": 22, ""claveUsoCFDI"": ""S01"", ""descripcionRegimenFiscal"": """", ""usoCFDI"": ""Sin efectos fiscales"" }
    ] } ] } }");
        }

        public async Task<RemoteResponseDTO> ObtieneDireccion(string codigoPostal)
        {
            // The postal code is ignored. Every code resolves to the same municipality and state,
            // with two colonias whose idColonia values are 1 and 2.
            await Task.Delay(1000);
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": {
    ""Municipio"": ""Pachuca de Soto"",
    ""Estado"": ""Hidalgo"",
    ""Colonias"": [ { ""idColonia"": 1, ""colonia"": ""Centro"" }, { ""idColonia"": 2, ""colonia"": ""Periodistas"" } ] } }");
        }

        public async Task<RemoteResponseDTO> ConsultaDatosFiscales(string rfc)
        {
            await Task.Delay(1000);
            // rfc is spliced between quotes without escaping and echoed back as datosFiscales.rfc.
            // A value containing a quote or a backslash changes the JSON text, and a null rfc
            // leaves an empty string. All other fiscal fields are fixed, and banPermiteFactura is
            // true.
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": { ""banPermiteFactura"": true, ""datosFiscales"": {
    ""nombreRazonSocial"": ""CARLOS"", ""apPaterno"": ""MEDINA"", ""apMaterno"": ""RUIZ"", ""rfc"": """ + rfc + @""",
    ""correo"": ""usuario.demo@correo.example"", ""telefono"": ""5555555555"", ""tipoPersona"": ""fisica"",
    ""clvRegimenFiscal"": ""612"", ""descRegimenFiscal"": ""Personas Físicas con Actividades Empresariales y Profesionales"",
    ""clvUsoCFDI"": ""G03"", ""descUsoCFDI"": ""Gastos en general"", ""tipoPago"": ""Tarjeta"",
    ""calle"": ""Av. Juárez"", ""numeroExterior"": ""100"", ""numeroInterior"": """", ""colonia"": ""Centro"",
    ""codigoPostal"": ""42000"", ""estado"": ""Hidalgo"", ""municipio"": ""Pachuca de Soto"" } } }");
        }

        /// <summary>
        /// Every membership may be invoiced.
        /// </summary>
        public async Task<RemoteResponseDTO> ConsultaMembresiaFacturable(string membresia)
        {
            await Task.Delay(1000);
            // The membership argument is ignored. The reply always allows invoicing and names the
            // same idMembresia as the login profile.
            return RespuestaExitosa(@"{ ""estatus"": true, ""timeSpan"": """", ""mensaje"": ""OK"", ""datos"": { ""banPermiteFactura"": true, ""idMembresia"": 12617443, ""titular"": ""Carlos Medina Ruiz"" } }");
        }

        public async Task<RemoteResponseDTO> SolicitaFactura(DireccionFiscalActualiza direccionFiscal)
        {
            await Task.Delay(1000);
            // Plain text, not JSON: the membership from direccionFiscal is appended to a fixed
            // sentence. A null membresia appends nothing, because string concatenation treats null
            // as empty. A null direccionFiscal throws after the delay, and the caller sees a
            // faulted task.
            return RespuestaExitosa("Factura solicitada para la membresía " + direccionFiscal.membresia);
        }
    }
}

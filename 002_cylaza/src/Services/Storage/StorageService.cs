/*
 * Persists the app's session data (memberships, state, coupons, notifications and membership
 * images) as JSON strings in the Xamarin.Forms Application.Current.Properties dictionary, and
 * mirrors the last value read or written in private fields. Most setters follow one pattern: null
 * removes the key, otherwise the object is serialized under a fixed key, and then
 * SavePropertiesAsync flushes the dictionary. Coupon storage and coupon alerts build their key
 * from the cached current membership, so MembresiaActual or GuardaMembresiaActualAsync must have
 * set it first. CreaAlertaCupones turns the saved coupons into scheduled or cancelled local
 * notifications through the platform INotificationManager. The class also builds fixed option
 * lists and popup models.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorvoNo.Controls;
using Newtonsoft.Json;
using cylaza.Constants;
using cylaza.Model;
using Xamarin.Forms;

namespace cylaza.Services.Storage
{
    /// <summary>
    /// Each getter reads straight from the shared Properties dictionary, so values written
    /// elsewhere under the same keys are seen here. EstadoActual is the exception because it keeps
    /// its first loaded value.
    /// </summary>
    public class StorageService : IStorageService
    {
        /// <summary>
        /// IngresoPrimeraVez returns this flag, and this class only ever initializes it to true.
        /// </summary>
        private bool _primeravezinvitado = true;

        private Membresia _membresia;
        private List<Cupon> _cuponesGuardados;
        private List<Estado> _estados;

        private Membresia _membresiaPrincipal;
        private Estado _estado;
        private ImagenMembresia _imagenMembresia;
        private Usuario _usuario;
        /// <summary>
        /// Used only when coupon lists are read back. Unknown JSON members and null values are
        /// skipped, so stored coupons with extra or missing fields still deserialize.
        /// </summary>
        private JsonSerializerSettings settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };
        /// <summary>
        /// Resolved once through DependencyService in the constructor. A platform implementation
        /// must be registered before the service is built, or alert scheduling has nothing to call.
        /// </summary>
        private INotificationManager notificationManager;

        public StorageService()
        {
            notificationManager = DependencyService.Get<INotificationManager>();
        }

        public bool IngresoPrimeraVez()
        {
            return _primeravezinvitado;
        }
        /// <summary>
        /// When the key exists, the stored JSON is parsed again on every call and replaces the
        /// cache. When the key is absent, whatever was cached last is returned, possibly null.
        /// </summary>
        public Membresia MembresiaActual()
        {
            if (Application.Current.Properties.ContainsKey("membresia"))
            {
                _membresia = JsonConvert.DeserializeObject<Membresia>(Application.Current.Properties["membresia"].ToString());

            }
            return _membresia;
        }
        /// <summary>
        /// The user goes into the dictionary only. Unlike the other setters it never calls
        /// SavePropertiesAsync and has nothing to await, so it completes synchronously.
        /// </summary>
        public async Task GuardaInicioMembresia(Usuario user)
        {
            _usuario = user;
            var serializedObject = JsonConvert.SerializeObject(user);
            Application.Current.Properties["cuentaAutologin"] = serializedObject;
        }
        /// <summary>
        /// This is a one-shot read: the entry is removed right after it is deserialized, so a
        /// second call returns null until GuardaInicioMembresia stores a user again.
        /// </summary>
        public Usuario ObtenInicioMembresia()
        {
            _usuario = null;
            if (Application.Current.Properties.ContainsKey("cuentaAutologin"))
            {
                _usuario = JsonConvert.DeserializeObject<Usuario>(Application.Current.Properties["cuentaAutologin"].ToString());
                Application.Current.Properties.Remove("cuentaAutologin");
            };
            return _usuario;
        }

        public async Task GuardarImagenMembresia(ImagenMembresia imagenMembresia)
        {
            // The stored key is the image's own Nombre, so each image name gets its own entry;
            // null clears the entry of the image held last.
            if (imagenMembresia == null)
                Application.Current.Properties.Remove(_imagenMembresia?.Nombre ?? "");
            else
            {
                var serializedObject = JsonConvert.SerializeObject(imagenMembresia);
                Application.Current.Properties[imagenMembresia.Nombre] = serializedObject;
            }
            _imagenMembresia = imagenMembresia;
            await Application.Current.SavePropertiesAsync();
        }
        public ImagenMembresia ImagenMembresia(string Nombre)
        {
            // Clearing the cache first means a miss returns null instead of the image from an
            // earlier lookup.
            _imagenMembresia = null;
            if (Application.Current.Properties.ContainsKey(Nombre))
            {
                _imagenMembresia = JsonConvert.DeserializeObject<cylaza.Model.ImagenMembresia>(Application.Current.Properties[Nombre].ToString());
            }
            // When the key is absent, null is returned.
            return _imagenMembresia;
        }

        /// <summary>
        /// The cache is set before the save, so CuponesGuardados and CreaAlertaCupones use this
        /// membership's id even while the disk write is still pending.
        /// </summary>
        public async Task GuardaMembresiaActualAsync(Membresia membresia)
        {
            _membresia = membresia;
            if (membresia == null)
                Application.Current.Properties.Remove("membresia");
            else
            {
                var serializedObject = JsonConvert.SerializeObject(membresia);
                Application.Current.Properties["membresia"] = serializedObject;
            }
            await Application.Current.SavePropertiesAsync();
        }

        public Estado EstadoActual()
        {
            // The dictionary is consulted only while the cache is empty. After the first load,
            // later changes to the "estado" entry made outside GuardaEstadoActualAsync are not
            // seen.
            if (_estado == null && Application.Current.Properties.ContainsKey("estado"))
                _estado = JsonConvert.DeserializeObject<Estado>(Application.Current.Properties["estado"].ToString());
            return _estado;
        }


        public async Task GuardaEstadoActualAsync(Estado estado)
        {
            _estado = estado;
            if (estado == null)
                Application.Current.Properties.Remove("estado");
            else
            {
                var serializedObject = JsonConvert.SerializeObject(estado);
                Application.Current.Properties["estado"] = serializedObject;
            }
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Kept under its own key, separate from the current membership, and reloaded from storage
        /// whenever that key is present.
        /// </summary>
        public Membresia MembresiaPrincipal()
        {
            if (Application.Current.Properties.ContainsKey("membresiaPrincipal"))
                _membresiaPrincipal = JsonConvert.DeserializeObject<Membresia>(Application.Current.Properties["membresiaPrincipal"].ToString());
            return _membresiaPrincipal;
        }

        public async Task GuardaMembresiaPrincipalAsync(Membresia membresia)
        {
            _membresiaPrincipal = membresia;
            if (membresia == null)
                Application.Current.Properties.Remove("membresiaPrincipal");
            else
            {
                var serializedObject = JsonConvert.SerializeObject(membresia);
                Application.Current.Properties["membresiaPrincipal"] = serializedObject;
            }
            await Application.Current.SavePropertiesAsync();
        }

        public List<Cupon> CuponesGuardados()
        {
            // The key is the membership id followed by "cupones", for example id 42 gives
            // "42cupones", so each membership keeps its own coupon list. _membresia must be
            // non-null here.
            string cuponeskey = _membresia.idMembresia.ToString() + "cupones";

            if (Application.Current.Properties.ContainsKey(cuponeskey))
                _cuponesGuardados = JsonConvert.DeserializeObject<List<Cupon>>(Application.Current.Properties[cuponeskey].ToString(), settings);
            else
                _cuponesGuardados = new List<Cupon>();
            return _cuponesGuardados;
        }
        /// <summary>
        /// Uses the same per-membership key as CuponesGuardados, so switching the current
        /// membership first changes which list gets overwritten or removed.
        /// </summary>
        public async Task GuardaCuponesAsync(List<Cupon> cupones)
        {
            string cuponeskey = _membresia.idMembresia.ToString() + "cupones";
            _cuponesGuardados = cupones;
            if (cupones == null)
                Application.Current.Properties.Remove(cuponeskey);
            else
            {
                var serializedObject = JsonConvert.SerializeObject(cupones);
                Application.Current.Properties[cuponeskey] = serializedObject;
            }
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// This is write-only within this class: no getter here reads "detalleSucursal" back.
        /// </summary>
        public async Task GuardaDetalleSucursalSeleccionada(DetalleSucursal detalleSucursal)
        {
            if (detalleSucursal == null)
                Application.Current.Properties.Remove("detalleSucursal");
            else
            {
                var serializedObject = JsonConvert.SerializeObject(detalleSucursal);
                Application.Current.Properties["detalleSucursal"] = serializedObject;
            }
            await Application.Current.SavePropertiesAsync();
        }

        public List<Notificacion> ObtenNotificaciones()
        {
            List<Notificacion> notifications = new List<Notificacion>();
            // The Application.Current null check lets this run before the app object exists. In
            // that case, or when nothing is stored, the result is an empty list.
            if (Application.Current != null && Application.Current.Properties.ContainsKey("notificaciones"))
            {
                notifications = JsonConvert.DeserializeObject<List<Notificacion>>(Application.Current.Properties["notificaciones"].ToString());
            }
            return notifications;
        }

        public async Task AgregaNotificacionAsync(Notificacion notificacion)
        {
            // Read-modify-write: the whole list is loaded, one item is appended and the full list
            // is serialized back, so appends should not run concurrently. A null argument changes
            // nothing and skips the save.
            var notifications = ObtenNotificaciones();
            if (notifications != null && notificacion != null)
            {
                notifications.Add(notificacion);
                var serializedObject = JsonConvert.SerializeObject(notifications);
                Application.Current.Properties["notificaciones"] = serializedObject;
                await Application.Current.SavePropertiesAsync();
            }
        }
        public List<Estado> Estados()
        {
            if (Application.Current.Properties.ContainsKey("estados"))
            {
                _estados = JsonConvert.DeserializeObject<List<Estado>>(Application.Current.Properties["estados"].ToString());
            }
            else
            {
                _estados = new List<Estado>();
            }
            return _estados;
        }

        public async Task GuardaEstadosAsync(List<Estado> estados)
        {
            _estados = estados;
            if (estados == null)
                Application.Current.Properties.Remove("estados");
            else
            {
                var serializedObject = JsonConvert.SerializeObject(estados);
                Application.Current.Properties["estados"] = serializedObject;
            }
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// The flag is stored as the string "True" or "False" from bool.ToString, which
        /// HayNotificacion compares against.
        /// </summary>
        public async Task NotificacionAsync(bool hayNotificacion)
        {
            Application.Current.Properties["notificacion"] = hayNotificacion.ToString();
            await Application.Current.SavePropertiesAsync();
        }
        public bool HayNotificacion()
        {
            // A missing key, or any value other than exactly "True", reads as false.
            return Application.Current.Properties.ContainsKey("notificacion") && Application.Current.Properties["notificacion"].ToString().Equals("True");
        }

        /// <summary>
        /// Reloads this membership's coupons and reconciles scheduled alerts with each coupon's
        /// state. Each alert is keyed by Id_Cupon or idProveedor, so calling it again re-sends the
        /// same schedule under the same ids. Any exception, such as a null _membresia, ends the
        /// whole pass silently and skips the remaining coupons.
        /// </summary>
        public void CreaAlertaCupones()
        {
            try
            {
                string cuponeskey = _membresia.idMembresia.ToString() + "cupones";

                if (Application.Current.Properties.ContainsKey(cuponeskey))
                    _cuponesGuardados = JsonConvert.DeserializeObject<List<Cupon>>(Application.Current.Properties[cuponeskey].ToString(), settings);
                else
                    _cuponesGuardados = new List<Cupon>();

                DateTime fechaActual = DateTime.Now;
                if (_cuponesGuardados != null)
                {
                    foreach (Cupon cupon in _cuponesGuardados)
                    {
                        // Calificado at or below zero is the unrated branch. Rated coupons go to
                        // the else branch, which only cancels alerts.
                        if (cupon.Calificado <= 0)
                        {
                            if (DateTime.TryParse(cupon.fecha_vigencia, out DateTime fechaVigenciaCupon))
                            {
                                // Coupons more than 10 days past their expiry date are ignored.
                                // With expiry on day 20, processing stops after midnight starting
                                // day 30.
                                if ((fechaActual <= (fechaVigenciaCupon.Date.AddDays(10))))
                                {
                                    if (cupon.Cajeado.Equals("NO CANJEADO"))
                                    {
                                        // The reminder fires at 08:00 five days before expiry (day
                                        // 15 at 08:00 for an expiry on day 20), and it is only
                                        // scheduled while that moment is still ahead.
                                        if (fechaActual < fechaVigenciaCupon.Date.AddDays(-5).AddHours(8))
                                        {
                                            notificationManager.SendNotification("Tienes un cupón guardado", "Tu cupón expirará pronto, ¡Aprovéchalo!", fechaVigenciaCupon.Date.AddDays(-5).AddHours(8), cupon.Id_Cupon);
                                        }
                                    }
                                    else if (cupon.Cajeado.Equals("CANJEADO"))
                                    {
                                        // A redeemed coupon no longer needs the expiry reminder,
                                        // so the pending one under the same Id_Cupon is withdrawn.
                                        if (fechaActual < fechaVigenciaCupon.Date.AddDays(-5).AddHours(8))
                                        {
                                            CancelaAlerta(cupon.Id_Cupon);
                                        }

                                        if (DateTime.TryParse(cupon.FechaCanje, out DateTime fechaCanje))
                                        {
                                            // Feedback prompts are scheduled for 5 and 10 days
                                            // after redemption. The day-5 prompt reuses Id_Cupon,
                                            // and the day-10 prompt is registered under
                                            // idProveedor.
                                            if (fechaActual <= (fechaCanje.AddDays(10)))
                                            {
                                                // Scheduling the 5-day prompt is skipped once that
                                                // moment has passed. The 10-day prompt is re-sent on
                                                // every pass within the window.
                                                if (fechaActual <= (fechaCanje.AddDays(5)))
                                                {
                                                    notificationManager.SendNotification("Tienes un cupón guardado", "Los comentarios sobre tu experiencia de servicio nos ayudará a mejorar.", fechaCanje.AddDays(5), cupon.Id_Cupon);
                                                }
                                                notificationManager.SendNotification("Tienes un cupón guardado", "Los comentarios sobre tu experiencia de servicio nos ayudará a mejorar.", fechaCanje.AddDays(10), cupon.idProveedor);
                                            }
                                        }
                                    }
                                }




                            }
                        }
                        else
                        {
                            // Once rated, the same two feedback alerts are cancelled within the
                            // same 5- and 10-day windows used when they were scheduled.
                            if (DateTime.TryParse(cupon.FechaCanje, out DateTime fechaCanje))
                            {
                                if (fechaActual <= (fechaCanje.AddDays(10)))
                                {
                                    if (fechaActual <= (fechaCanje.AddDays(5)))
                                    {
                                        CancelaAlerta(cupon.Id_Cupon);
                                    }
                                    CancelaAlerta(cupon.idProveedor);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Calls SendNotification with an empty title and message, the current time, the given id
        /// and a final true argument. The id must match the one the alert was scheduled under.
        /// </summary>
        public void CancelaAlerta(int id)
        {
            notificationManager.SendNotification(String.Empty, String.Empty, DateTime.Now, id, true);
        }

        /// <summary>
        /// Returns a new list on every call, so callers may modify it freely. The ids run from 1 to
        /// 12 in the order shown.
        /// </summary>
        public List<Parentesco> ObtenerValoresParentesco()
        {
            List<Parentesco> valores = new List<Parentesco>()
            {
                new Parentesco (1,"PADRE"),
                new Parentesco (2,"MADRE"),
                new Parentesco (3,"HIJO"),
                new Parentesco (4,"HIJA"),
                new Parentesco (5,"TIO"),
                new Parentesco (6,"TIA"),
                new Parentesco (7,"PARIENTE"),
                new Parentesco (8,"SIN PARENTESCO"),
                new Parentesco (9,"CONYUGE"),
                new Parentesco (10,"TITULAR"),
                new Parentesco (11,"HERMANO (A)"),
                new Parentesco (12,"EMPLEADO")

            };

            return valores;
        }

        public List<Genero> ObtenerValoresGenero()
        {
            List<Genero> valores = new List<Genero>()
            {
                new Genero (1,"Masculino"),
                new Genero (2,"Femenino"),
            };


            return valores;
        }

        /// <summary>
        /// The method never awaits and returns the model synchronously. Only empty or null title,
        /// message and button texts are replaced: the title becomes "Atención", the message becomes
        /// Strings.CATCH_ERROR_DESCRIPTION, and the buttons become "Cancelar" and "Aceptar".
        /// SubTitle, RutaFinal and Props are copied as given.
        /// </summary>
        public async Task<ContenidoPopUp> CrearPopUp(ContenidoPopUp.IconType icon, string title, string subtitle, string message, bool showButtonCancel = false, string txtButtonSuccess = "", string txtButtonCancel = "", string rutaFinal = "", object props = null)
        {
            ContenidoPopUp popModel = new ContenidoPopUp();
            try
            {
                popModel.PopUpIcon = icon;
                popModel.Title = (string.IsNullOrEmpty(title) || title == "") ? "Atención" : title;
                popModel.SubTitle = subtitle;
                popModel.Messagge = (string.IsNullOrEmpty(message) || message == "") ? Strings.CATCH_ERROR_DESCRIPTION : message;
                popModel.IsVisibleButtonCancel = showButtonCancel;
                popModel.BtnCancelText = (string.IsNullOrEmpty(txtButtonCancel) || txtButtonCancel == "") ? "Cancelar" : txtButtonCancel;
                popModel.BtnSuccessText = (string.IsNullOrEmpty(txtButtonSuccess) || txtButtonSuccess == "") ? "Aceptar" : txtButtonSuccess;
                popModel.RutaFinal = rutaFinal;
                popModel.Props = props;
                return popModel;
            }
            catch (Exception)
            {
                // Should a property setter throw, the partly filled model is still returned, so
                // callers always receive a non-null popup.
                return popModel;
            }
        }
    }
}

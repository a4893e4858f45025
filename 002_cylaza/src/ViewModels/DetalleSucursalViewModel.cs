/*
 * Backs a branch detail screen. InitializeAsync receives a DetalleSucursal, and every command then
 * works on it. CargaCupones requests the branch's coupons for the current membership, gives each
 * an icon chosen by affiliation or provider type and the branch's discounts, and publishes them as
 * CuponContainer items headed by one container that holds the branch. GuardaCupon saves a coupon
 * on the server, appends it to the stored list and reloads. MuestraRuta, Llama and Comparte open a
 * maps app, a phone call or a share link, and guest members are sent to the "invitado" action from
 * Llama, Comparte and GuardaCupon.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using LorvoNo.Constants;
using LorvoNo.Services.Container;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using Openpay.XamarinCVV.Interfaces;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using Newtonsoft.Json;
using cylaza.Model;
using cylaza.Services.Crypto;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;
using cylaza.Services.Social;
using cylaza.Services.AppCenter;

namespace cylaza.ViewModels
{
    public class DetalleSucursalViewModel : ViewModelBase
    {

        DetalleSucursal _sucursalActual;
        IStorageService storageService;
        IOrquestadorService orquestadorService;
        ICryptoService cryptoService;
        /// <summary>
        /// Each CuponContainer is built with a reference to this view model.
        /// </summary>
        List<CuponContainer> _cupones;
        RegistroError ac;

        /// <summary>
        /// Resolution is not wrapped in a try here, so a failure propagates out of the constructor.
        /// </summary>
        public DetalleSucursalViewModel()
        {
            storageService = ContainerService.Resolve<IStorageService>();
            orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            cryptoService = ContainerService.Resolve<ICryptoService>();
            ac = new RegistroError();
        }

        /// <summary>
        /// Derived from _cupones, and the setter discards its value; the Cupones setter raises the
        /// notification.
        /// </summary>
        public bool TieneCupones
        {
            get => _cupones != null && _cupones.Count > 0;
            set
            {
                return;
            }
        }

        public List<CuponContainer> Cupones
        {
            get => _cupones;
            set
            {
                _cupones = value;
                RaisePropertyChanged(() => Cupones);
                RaisePropertyChanged(() => TieneCupones);
            }
        }

        public DetalleSucursal SucursalActual
        {
            get => _sucursalActual;
            set
            {
                _sucursalActual = value;
                RaisePropertyChanged(() => SucursalActual);
            }
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // The as cast leaves SucursalActual null for any other data type; CargaCupones and
            // Llama catch the resulting exception, and the other commands dereference it directly.
            SucursalActual = navigationData as DetalleSucursal;
        }

        public ICommand CargaCuponesCommand
        {
            get => new Command(async () => await CargaCupones());
        }

        async Task CargaCupones()
        {
            try
            {

                IsBusy = true;


                // The last argument is 1 when the branch affiliation equals AFILIACION_TDC and 0
                // otherwise. The branch ids come from SucursalActual, the membership id from
                // storage, and the application id from App.
                RemoteResponseDTO respuesta = await orquestadorService.CuponesSucursal(SucursalActual.ID_PROVEEDOR, SucursalActual.ID_SUCURSAL, storageService.MembresiaActual().idMembresia, App.idAplicacion, SucursalActual.Afiliacion == Constants.Numbers.AFILIACION_TDC ? 1 : 0);
                // Cleared before the dialogs so the busy indicator does not stay up; the catch
                // clears it for a thrown call.
                IsBusy = false;

                // A service error shows its Description and leaves Cupones unchanged.
                if (respuesta.Error != null && respuesta.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(respuesta.Error.Description, "Atención", "OK");
                    return;
                }
                else if (respuesta.Error != null && respuesta.Error.No == ErrorCode.NO_ERROR)
                {
                    OrquestadorResponse response = (OrquestadorResponse)respuesta.Datos;
                    Cupon[] cupones = JsonConvert.DeserializeObject<Cupon[]>(response.mensaje);
                    foreach (Cupon cupon in cupones)
                    {

                        // A TDC affiliation takes precedence over provider type. Types 1 to 4 pick
                        // the clinic, laboratory, hospital and pharmacy icons, and any other type
                        // falls back to the clinic icon; for example a non-TDC branch with
                        // idTipoProveedor 3 gets the hospital icon.
                        if (SucursalActual.Afiliacion == Constants.Numbers.AFILIACION_TDC)
                            cupon.Icono = "buscadoriconotdc_new.png";
                        else if (SucursalActual.idTipoProveedor == 1)
                            cupon.Icono = "buscadoriconoclinicas.png";
                        else if (SucursalActual.idTipoProveedor == 2)
                            cupon.Icono = "buscadoriconolaboratorios.png";
                        else if (SucursalActual.idTipoProveedor == 3)
                            cupon.Icono = "buscadoriconohospitales.png";
                        else if (SucursalActual.idTipoProveedor == 4)
                            cupon.Icono = "buscadoriconofarmacias.png";
                        else
                            cupon.Icono = "buscadoriconoclinicas.png";

                        // Every coupon receives the same branch-level discounts value.
                        cupon.descuentoSucursal = SucursalActual.Descuentos;

                    }
                    // The list is built first and assigned once, so the setter raises its two
                    // notifications a single time. The first item is a header container holding
                    // the branch with a null coupon, so 4 coupons give 5 items, and TieneCupones
                    // is true even when the service returns no coupons.
                    var tempCupones = new List<CuponContainer>();
                    tempCupones.Add(new CuponContainer(null, this, SucursalActual));
                    foreach (Cupon cupon in cupones)
                        tempCupones.Add(new CuponContainer(cupon, this));
                    Cupones = tempCupones;
                    return;
                }
                // Reached only when Error is null; it is logged and told, and Cupones keeps its
                // previous value.
                throw new Exception("Problemas con el servicio de Cupones");
            }
            catch (Exception e)
            {
                // This covers failed service calls, the cast, deserialization and a null
                // SucursalActual. IsBusy is cleared again because the throw may come before the
                // earlier reset.
                ac.RegistroAppCenter(e);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
            }
        }

        public ICommand MuestraRutaCommand
        {
            get => new Command(async () => await MuestraRuta());
        }

        public async Task MuestraRuta()
        {
            // iOS adds Apple Maps as the first option. The action sheet returns the chosen text,
            // and Cancel or any unmatched value opens nothing.
            string[] opciones = new string[] { "Google Maps", "Waze" };
            if (CrossDeviceInfo.Current.Platform == Platform.iOS)
                opciones = new string[] { "Apple Maps","Google Maps", "Waze" };

            string opcion = await dialogService.ShowActionSheetAsync("Abrir con", "Cancelar", opciones);

            if (opcion == "Google Maps")
            {
                // Each link uses only the first address, with EJEY before EJEX joined by an
                // encoded comma; EJEY 19.5 and EJEX -99.25 give "19.5%2C-99.25".
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.google.com/maps/dir/?api=1&destination="+(SucursalActual.DIRECCION[0].EJEY.ToString(CultureInfo.InvariantCulture)+"%2C"+SucursalActual.DIRECCION[0].EJEX.ToString(CultureInfo.InvariantCulture))));
            }
            else if (opcion == "Waze")
            {
                // Invariant culture keeps the decimal point fixed in every link, whatever the
                // device's culture.
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.waze.com/ul?ll=" + (_sucursalActual.DIRECCION[0].EJEY.ToString(CultureInfo.InvariantCulture) + "%2C" + _sucursalActual.DIRECCION[0].EJEX.ToString(CultureInfo.InvariantCulture) + "&navigate=yes&zoom=17")));
            }
            else if (opcion == "Apple Maps")
            {
                // Same coordinate order as the other links, passed as the daddr parameter.
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("http://maps.apple.com/?&daddr=" + (SucursalActual.DIRECCION[0].EJEY.ToString(CultureInfo.InvariantCulture) + "%2C" + SucursalActual.DIRECCION[0].EJEX.ToString(CultureInfo.InvariantCulture))));
            }

        }

        public ICommand LlamaCommand
        {
            get => new Command(async () => await Llama());
        }


        public async Task Llama()
        {
            try
            {
                // The guest check runs before any branch data is read.
                if (storageService.MembresiaActual().Invitado)
                {
                    await navigationService.ProcessAction("invitado");
                    return;
                }

                // Without any contact medium the method returns silently.
                if (SucursalActual.MEDIOS_COMUNICACION == null || SucursalActual.MEDIOS_COMUNICACION.Length == 0)
                    return;

                // Only the first medium is dialled, appended as-is after "tel:". A bad number or a
                // device that cannot open the URI lands in the catch.
                Device.OpenUri(new Uri("tel:" + SucursalActual.MEDIOS_COMUNICACION[0].MEDIO));
            }
            catch (Exception ex)
            {
                // The confirm dialog is used as a plain notice; its result is ignored.
                await dialogService.ShowConfirmAsync("Dispositivo no apto para comunicaciones", "Atención");
                ac.RegistroAppCenter(ex);
            }
        }

        public ICommand ComparteCommand
        {
            get => new Command<string>(async (string opcion) => await Comparte(opcion));
        }

        public async Task Comparte(string opcion)
        {

            if (storageService.MembresiaActual().Invitado)
            {
                await navigationService.ProcessAction("invitado");
                return;
            }

            // The first encoded value is "0" whenever ID_SUCURSAL is nonzero, otherwise
            // ID_PROVEEDOR; the second is always ID_SUCURSAL. ID_SUCURSAL 12 with ID_PROVEEDOR 4
            // encodes "0" and "12", while ID_SUCURSAL 0 encodes "4" and "0".
            string shareContent = "http://www.clinic-network.example/Caratula/?JbhRS=" + cryptoService.Encode(SucursalActual.ID_SUCURSAL != 0 ? "0" : SucursalActual.ID_PROVEEDOR.ToString()) + "&RaFcd=" + cryptoService.Encode(SucursalActual.ID_SUCURSAL.ToString());
            // The whole link is URL-encoded so it travels as a single query value to each share
            // target.
            shareContent = WebUtility.UrlEncode(shareContent);

            // "1", "2" and "3" pick Facebook, Twitter and WhatsApp, each checked through the
            // platform ISocialService first, and an alert is shown if that app is missing. Any
            // other value does nothing.
            if (opcion == "1")
            {
                if (DependencyService.Get<ISocialService>().isFacebook())
                    await Xamarin.Essentials.Browser.OpenAsync(new Uri("https://www.facebook.com/sharer.php?u=" + shareContent));
                else
                    await dialogService.ShowAlertAsync("No está instalado Facebook", "Atención", "OK");
            }
            else if (opcion == "2")
            {
                if (DependencyService.Get<ISocialService>().isTwitter())
                    await Xamarin.Essentials.Browser.OpenAsync(new Uri("http://twitter.com/share?text=RecomiendoAmpliamente:&url=" + shareContent));
                else
                    await dialogService.ShowAlertAsync("No está instalado Twitter", "Atención", "OK");
            }
            else if (opcion == "3")
            {
                if (DependencyService.Get<ISocialService>().isWhatsapp())
                    await Xamarin.Essentials.Browser.OpenAsync(new Uri("https://wa.me/?text=" + shareContent));
                else
                    await dialogService.ShowAlertAsync("No está instalado Whatsapp", "Atención", "OK");
            }

        }

        public async Task GuardaCupon(Cupon cupon)
        {
            try {

                if (storageService.MembresiaActual().Invitado)
                {
                    await navigationService.ProcessAction("invitado");
                    return;
                }

                // Set after the guest check; finally still runs on the guest return and clears it.
                IsBusy = true;

                // The membership supplies both idMembresia and idSocio.
                RemoteResponseDTO respuesta = await orquestadorService.GuardaCupon(cupon.Id_Cupon, storageService.MembresiaActual().idMembresia,storageService.MembresiaActual().idSocio);
                if(respuesta.Error != null && respuesta.Error.No != ErrorCode.NO_ERROR) {
                    // Thrown so the catch logs the service description and shows the generic
                    // failure alert.
                    throw new Exception("Problemas con el servicio de TomaCupon: " + respuesta.Error.Description);
                } else if (respuesta.Error != null && respuesta.Error.No == ErrorCode.NO_ERROR) {

                    OrquestadorResponse response = (OrquestadorResponse)respuesta.Datos;
                    CuponGuardado guardado = JsonConvert.DeserializeObject<CuponGuardado>(response.mensaje);

                    // The server response supplies the code and used-coupon ids. The coupon starts
                    // unrated and not redeemed, and FechaCanje is the local time in the device
                    // culture's format.
                    cupon.IdCodigoCupon = guardado.id_codigoCupon;
                    cupon.idCuponUtilizado = guardado.Id_Cupon_Utilizado;
                    cupon.Calificado = 0;
                    cupon.Cajeado = "NO CANJEADO";
                    cupon.FechaCanje = DateTime.Now.ToString();

                    // The coupon is appended to the stored list and saved, then CreaAlertaCupones
                    // runs, in the same order CuponesViewModel uses after its own save.
                    var tempListaCupones = storageService.CuponesGuardados();
                    tempListaCupones.Add(cupon);

                    await storageService.GuardaCuponesAsync(tempListaCupones);
                    storageService.CreaAlertaCupones();

                    await dialogService.ShowAlertAsync("Cupón guardado exitosamente", "Listo", "OK");
                    // Reloads the branch coupons. CargaCupones sets and clears IsBusy and catches
                    // its own errors, so they do not reach this catch.
                    await CargaCupones();
                } else {
                    // A missing Error object is treated as a failure.
                    throw new Exception("Problemas con el servicio de TomaCupon");
                }

            } catch( Exception  e ) {
                ac.RegistroAppCenter(e);
                await dialogService.ShowAlertAsync("No se pudo guardar el cupón.", "Atención", "OK");
            } finally {
                IsBusy = false;
            }

        }

    }

}

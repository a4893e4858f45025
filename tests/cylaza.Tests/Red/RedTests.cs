/*
 * Covers the provider network screens of the headless app with the phone at fixed coordinates: the
 * map of nearest branches by kind, the directory and TDC searches by state, municipality,
 * specialty or word, results with distances and routes, the branch detail with coupons, calls and
 * sharing, and the guest path. Helpers pick places as the pickers do, list result IDs in order,
 * and play the Android map renderer so a tapped info window reaches the app. Plataforma.Cae makes
 * endpoints fail and the tests check the screen is freed and the user told. A null DevicePosition
 * stands for location off, which leads the app to offer the location settings.
 */
using System.Collections.Generic;
using System.Linq;
using cylaza.Model;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xunit;

namespace cylaza.Tests.Red
{
    [Collection("app")]
    public class RedTests
    {
        // El teléfono está en el Zócalo de la Ciudad de México.
        public RedTests()
        {
            Plataforma.Servidor();
            // Set again for each test because several tests set it to null.
            CrossGeolocator.DevicePosition = new Position(19.4326, -99.1332);
        }

        /// <summary>
        /// Joins the result branch IDs in shown order, e.g. "101,102", so one comparison checks
        /// both content and order.
        /// </summary>
        static string Cercanas(ResultadosBusquedaViewModel vm) => Headless.Run(() => string.Join(",", vm.Detalles.Select(d => d.Detalle.ID_SUCURSAL)));

        // Elige estado y municipio (por nombre) como lo hacen los selectores; el municipio carga las especialidades
        // dos veces (el selector de municipio lo vuelve a poner): se esperan ambas.
        static void Elige(dynamic vm, string estado, string municipio)
        {
            // A count above one is taken as the state catalogue having loaded.
            Assert.True(Headless.Until(() => vm.Estados.Count > 1));
            Headless.Run(() => { vm.Estado = ((List<Estado>)vm.Estados).First(e => e.ESTADO == estado); return 0; });
            var llegadas = 0;
            ((System.ComponentModel.INotifyPropertyChanged)vm).PropertyChanged += (s, e) => llegadas += e.PropertyName == "Especialidades" ? 1 : 0;
            Headless.Run(() => { vm.Municipio = ((List<Municipio>)vm.Municipios).First(m => m.MUNICIPIO == municipio); return 0; });
            // The count goes in the failure message to tell a missing load from a single one.
            Assert.True(Headless.Until(() => llegadas == 2), $"{llegadas}");
        }

        /// <summary>
        /// The host's part on a phone: Forms creates the renderer of the page's map, Google Maps hands it
        /// the map once ready, and the user taps the info window of the marker of pin <paramref name="indice"/>.
        /// </summary>
        static void TocaInfoDelPin(RedViewModel red, int indice) => Headless.Run(() =>
        {
            // The renderer is created with the current activity, and handing it the map through
            // OnMapReady adds one marker per custom pin.
            var renderer = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(red.Mapa, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
            var mapa = new Android.Gms.Maps.GoogleMap();
            ((Android.Gms.Maps.IOnMapReadyCallback)renderer).OnMapReady(mapa);
            // Each marker icon is "pin" + the pin's Icon + ".png", and markers follow the pins'
            // order, so indice picks the same branch in both.
            Assert.Equal("pin" + red.Mapa.CustomPins[indice].Icon + ".png", mapa.Markers[indice].Icon.Asset);
            // Clicking the marker's info window is what must open the branch detail.
            mapa.ClickInfoWindow(mapa.Markers[indice]);
            return 0;
        });

        /// <summary>
        /// Joins specialty names in list order; the expected strings start with the Todas entry.
        /// </summary>
        static string Especialidades(dynamic vm) => Headless.Run(() => string.Join(",", ((List<Especialidad>)vm.Especialidades).Select(e => e.ESPECIALIDAD)));

        [Fact]
        public void The_map_shows_the_nearest_branches_by_kind_and_a_tapped_info_window_opens_its_branch()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("red");
            var red = Plataforma.Vm<RedViewModel>();
            // Lists pin branch IDs in map order, nearest first, mixing several kinds in the first
            // view.
            string Pines() => string.Join(",", red.Mapa.CustomPins.Select(p => p.Sucursal.ID_SUCURSAL));
            Assert.True(Headless.Until(() => red.Mapa?.CustomPins?.Count > 0), Plataforma.Dialogos);
            Assert.Equal("101,801,102,201,401,202,301,802,402", Headless.Run(Pines));

            // Kind "2" replaces the pins with that kind's branches only.
            Plataforma.Ejecuta(red.MuestraTipoBusquedaCommand, "2");
            Assert.True(Headless.Until(() => Pines() == "601,701,901"), Headless.Run(Pines));

            // Pin 1 of "601,701,901" is branch 701, whose detail must show its name and
            // affiliation.
            TocaInfoDelPin(red, 1);
            var detalle = Plataforma.Vm<DetalleSucursalViewModel>();
            Assert.Equal("Gimnasio Energía Doctores", detalle.SucursalActual.NOMBRE_SUCURSAL);
            Assert.Equal(4, detalle.SucursalActual.Afiliacion);
        }

        [Fact]
        public void With_the_GPS_turned_on_after_the_map_opened_a_tapped_info_window_still_opens_its_branch()
        {
            CrossGeolocator.DevicePosition = null;
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // With no position the map asks about location, and the yes answer opens the settings,
            // recorded as a [START] entry.
            Plataforma.Responde(true);
            Plataforma.Menu("red");
            var red = Plataforma.Vm<RedViewModel>();
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("[START] android.settings.LOCATION_SOURCE_SETTINGS")), Plataforma.Dialogos);

            // The position returns only after the map opened; running the kind filter again must
            // place pins whose info window still opens the branch.
            CrossGeolocator.DevicePosition = new Position(19.4326, -99.1332);
            Plataforma.Ejecuta(red.MuestraTipoBusquedaCommand, "1");
            Assert.True(Headless.Until(() => red.Mapa?.CustomPins?.Count > 0), Plataforma.Dialogos);
            TocaInfoDelPin(red, 0);
            Assert.Equal("Clínica del Centro Zócalo", Plataforma.Vm<DetalleSucursalViewModel>().SucursalActual.NOMBRE_SUCURSAL);
        }

        [Fact]
        public void The_directory_search_goes_state_municipality_specialty_and_by_word_to_results()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("buscador");
            var buscador = Plataforma.Vm<BuscadorViewModel>();
            Elige(buscador, "CIUDAD DE MÉXICO", "CUAUHTÉMOC");
            // Picking the municipality loads its specialties, with Todas first.
            Assert.True(Headless.Until(() => Especialidades(buscador) == "Todas,GINECOLOGÍA,MEDICINA GENERAL,ODONTOLOGÍA,PEDIATRÍA"), Especialidades(buscador));
            Headless.Run(() => buscador.Especialidad = buscador.Especialidades.First(e => e.ESPECIALIDAD == "MEDICINA GENERAL"));
            Plataforma.Ejecuta(buscador.BuscarManualCommand);
            var resultados = Plataforma.Vm<ResultadosBusquedaViewModel>();
            // MEDICINA GENERAL there gives branches 101 and 102, nearest first.
            Assert.Equal("101,102", Cercanas(resultados));
            Assert.Equal("RESULTADOS ESPECIALIDAD", resultados.TextoResultados);

            // BusquedaCommand goes back to the searcher, where an empty word is refused with a
            // prompt.
            Plataforma.Ejecuta(resultados.BusquedaCommand);
            Plataforma.Ejecuta(buscador.BuscarCommand, "");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Introduzca texto a buscar")), Plataforma.Dialogos);

            // Sin ubicación se ofrece abrir los ajustes.
            CrossGeolocator.DevicePosition = null;
            // The yes answer accepts opening the location settings.
            Plataforma.Responde(true);
            Plataforma.Ejecuta(buscador.BuscarCommand, "pediatria");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("[START] android.settings.LOCATION_SOURCE_SETTINGS")), Plataforma.Dialogos);

            CrossGeolocator.DevicePosition = new Position(19.4326, -99.1332);
            Plataforma.Ejecuta(buscador.BuscarCommand, "");
            Assert.Equal("101", Cercanas(Plataforma.Vm<ResultadosBusquedaViewModel>()));
        }

        /// <summary>
        /// The catalogue, then the specialties, then a search by word get no reply: each frees the screen
        /// (the searches tell it); a word that matches nothing is told too.
        /// </summary>
        static void SinRespuesta<TVm>(string accion, string mensajeCatalogo) where TVm : LorvoNo.ViewModels.Base.ViewModelBase
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // ObtenCatalogos fails from the start; a null mensajeCatalogo means that page shows no
            // message for it.
            Plataforma.Cae("ObtenCatalogos");
            Plataforma.Menu(accion);
            dynamic buscador = Plataforma.Vm<TVm>();
            Plataforma.Libre(buscador);
            Assert.True(Headless.Until(() => mensajeCatalogo == null || Plataforma.Dialogos.Contains(mensajeCatalogo)), Plataforma.Dialogos);

            // The server is set up again so the retry command can load the catalogue.
            Plataforma.Servidor();
            Plataforma.Ejecuta((System.Windows.Input.ICommand)buscador.CargaCatalogosCommand);
            Assert.True(Headless.Until(() => buscador.Estados.Count > 1));
            // Now the specialty load fails once the municipality is set, and the screen must still
            // be freed.
            Plataforma.Cae("CargaEspecialidades");
            Headless.Run(() =>
            {
                buscador.Estado = ((List<Estado>)buscador.Estados).First(e => e.ESTADO == "CIUDAD DE MÉXICO");
                buscador.Municipio = ((List<Municipio>)buscador.Municipios).First(m => m.MUNICIPIO == "CUAUHTÉMOC");
                return 0;
            });
            Plataforma.Libre(buscador);

            // A word matching nothing is told; then the word search endpoint fails and gives its
            // own error.
            Plataforma.Ejecuta((System.Windows.Input.ICommand)buscador.BuscarCommand, "zzz");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("No se encontraron resultados")), Plataforma.Dialogos);
            Plataforma.Cae("BuscaProveedoresPalabra");
            Plataforma.Ejecuta((System.Windows.Input.ICommand)buscador.BuscarCommand, "clinica");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Ocurrió un error al realizar la búsqueda.")), Plataforma.Dialogos);
            Plataforma.Libre(buscador);
        }

        [Fact]
        public void The_directory_search_without_replies_frees_the_screen_and_tells_a_failed_or_empty_search() => SinRespuesta<BuscadorViewModel>("buscador", null);

        [Fact]
        public void The_TDC_search_without_replies_frees_the_screen_and_tells_a_failed_or_empty_search() => SinRespuesta<BuscadorTDCViewModel>("buscador_tdc", "Ocurrió un error al cargar los resultados");

        [Fact]
        public void The_TDC_search_finds_TDC_branches_and_an_empty_choice_is_told()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("buscador_tdc");
            var buscador = Plataforma.Vm<BuscadorTDCViewModel>();
            Elige(buscador, "CIUDAD DE MÉXICO", "CUAUHTÉMOC");
            Assert.True(Headless.Until(() => Especialidades(buscador) == "Todas,GIMNASIO,NUTRICIÓN,ÓPTICA"), Especialidades(buscador));
            Plataforma.Ejecuta(buscador.BuscarManualCommand);
            var resultados = Plataforma.Vm<ResultadosBusquedaViewModel>();
            Assert.Equal("601,701", Cercanas(resultados));
            // Every result must carry the TDC flag.
            Assert.True(resultados.Detalles.All(d => d.Detalle.TDC));

            Plataforma.Ejecuta(resultados.BusquedaCommand);
            Plataforma.Vm<BuscadorTDCViewModel>();
            // A municipality with no TDC branches gives the no-results message.
            Elige(buscador, "NUEVO LEÓN", "SAN NICOLÁS DE LOS GARZA");
            Plataforma.Ejecuta(buscador.BuscarManualCommand);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("No se encontraron resultados")), Plataforma.Dialogos);

            Plataforma.Ejecuta(buscador.BuscarCommand, "óptica");
            // The word search lists 601 and 602, nearest first.
            Assert.Equal("601,602", Cercanas(Plataforma.Vm<ResultadosBusquedaViewModel>()));
        }

        [Fact]
        public void The_results_open_a_detail_go_back_and_open_a_route_in_the_chosen_app()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("buscador");
            var buscador = Plataforma.Vm<BuscadorViewModel>();
            Plataforma.Ejecuta(buscador.BuscarCommand, "clinica");
            var resultados = Plataforma.Vm<ResultadosBusquedaViewModel>();
            Assert.Equal("101,102", Cercanas(resultados));
            // The nearest distance is shown with two decimals and a metre unit.
            Assert.Equal("428.00 m", resultados.Detalles[0].Detalle.DistanciaStr);

            // With CuponesSucursal failing, the detail still shows the branch, tells the coupon
            // failure and frees the screen.
            Plataforma.Cae("CuponesSucursal");
            Plataforma.Ejecuta(resultados.MuestraDetalleCommand, resultados.Detalles[1]);
            var detalle = Plataforma.Vm<DetalleSucursalViewModel>();
            Assert.Equal("Calle Orizaba 45, Roma Norte", detalle.SucursalActual.Direccion);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Servicio no disponible")), Plataforma.Dialogos);
            Plataforma.Libre(detalle);
            // Hiding the detail returns to the same results view model, not a new one.
            Headless.Run(() => { ((DetalleSucursalPage)Plataforma.Pagina).Hide(); return 0; });
            Assert.Same(resultados, Plataforma.Vm<ResultadosBusquedaViewModel>());

            // The chosen route app answers the picker; the opened link joins the coordinates with
            // an encoded comma (%2C).
            Plataforma.Responde("Waze");
            Plataforma.Ejecuta(resultados.Detalles[0].MuestraRutaCommand);
            Assert.True(Headless.Until(() => Xamarin.Essentials.Launcher.Opened.Contains("https://www.waze.com/ul?ll=19.434%2C-99.137&navigate=yes&zoom=17")), Plataforma.Dialogos);

            Plataforma.Ejecuta(resultados.BusquedaCommand);
            Plataforma.Espera<BuscadorPage>();
        }

        [Fact]
        public void The_branch_detail_shows_its_data_and_coupons_saves_one_calls_shares_and_routes()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Plataforma.Menu("red");
            var red = Plataforma.Vm<RedViewModel>();
            Assert.True(Headless.Until(() => red.Mapa?.CustomPins?.Count > 0), Plataforma.Dialogos);
            TocaInfoDelPin(red, 0);
            var detalle = Plataforma.Vm<DetalleSucursalViewModel>();
            Assert.Equal("Clínica del Centro Zócalo", detalle.SucursalActual.NOMBRE_SUCURSAL);
            Assert.Equal("MEDICINA GENERAL, PEDIATRÍA", detalle.SucursalActual.Servicios);

            Assert.True(Headless.Until(() => detalle.Cupones?.Count > 1), "sin cupones: " + Plataforma.Dialogos);
            // Saving the second coupon must confirm with a message.
            Plataforma.Ejecuta(detalle.Cupones[1].GuardaCuponCommand);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("Cupón guardado exitosamente")), Plataforma.Dialogos);

            Plataforma.Ejecuta(detalle.LlamaCommand);
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("tel:5550102001")), Plataforma.Dialogos);

            // Share option "1" without its app installed tells the user; once the package at the
            // next step is listed as installed, option "3" opens a share link in the browser.
            Plataforma.Ejecuta(detalle.ComparteCommand, "1");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("No está instalado Facebook")), Plataforma.Dialogos);
            // The installed package list is shared with the app, so it is changed under its lock.
            lock (Android.Content.PM.PackageManager.InstalledPackages) Android.Content.PM.PackageManager.InstalledPackages.Add("com.whatsapp");
            Plataforma.Ejecuta(detalle.ComparteCommand, "3");
            Assert.True(Headless.Until(() => Xamarin.Essentials.Browser.Opened.Any(u => u.StartsWith("https://wa.me/?text=http%3A%2F%2Fwww.clinic-network.example"))));

            // A phone set to a culture with a decimal comma.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("es-ES");
            try
            {
                Plataforma.Responde("Google Maps");
                Plataforma.Ejecuta(detalle.MuestraRutaCommand);
                Assert.True(Headless.Until(() => Xamarin.Essentials.Launcher.Opened.Contains("https://www.google.com/maps/dir/?api=1&destination=19.434%2C-99.137")), string.Join("\n", Xamarin.Essentials.Launcher.Opened));
            }
            finally { System.Globalization.CultureInfo.DefaultThreadCurrentCulture = null; }
        }

        [Fact]
        public void A_guest_tapping_an_info_window_and_location_off_are_kept_off_the_map_detail()
        {
            // Starts without logging in and reaches the map as a guest through option 5 of the
            // registration menu.
            Plataforma.Inicia();
            Plataforma.Ejecuta(Plataforma.Vm<LoginViewModel>().RegistroCommand);
            Plataforma.Ejecuta(Plataforma.Vm<MenuRegistroViewModel>().MuestraOpcionCommand, "5");
            var red = Plataforma.Vm<RedViewModel>();
            Assert.True(Headless.Until(() => red.Mapa?.CustomPins?.Count > 0), Plataforma.Dialogos);
            // A guest tapping a pin is sent to the guest page instead of the branch detail.
            TocaInfoDelPin(red, 0);
            Plataforma.Vm<InvitadoViewModel>();

            CrossGeolocator.DevicePosition = null;
            // With location off and the GPS question refused, opening the map again asks about the
            // GPS and still ends on the guest page.
            Plataforma.Responde(false);
            Plataforma.Menu("red");
            Plataforma.Vm<InvitadoViewModel>();
            Assert.Contains("¿Deseas activar el GPS?", Plataforma.Dialogos);
        }
    }
}

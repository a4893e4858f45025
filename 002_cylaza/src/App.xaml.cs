/*
 * Starts the app. The first App built in a process registers storage, crypto, geolocation and
 * orchestrator services on the shared container, initialises it and binds every navigation action
 * to its view-model and page; every construction then opens the main page or the login page
 * depending on whether a membership is stored. The Notificacion constructor runs that same start
 * first and, when the main page came up, waits for its Detail to be set before pushing the
 * notification detail on top. The static fields hold process-wide values that outlive any single
 * App instance.
 */
using cylaza.Constants;
using cylaza.Model;
using cylaza.Services.Crypto;
using cylaza.Services.GeoLocator;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using cylaza.ViewModels;
using cylaza.Views;
using LorvoNo.Services.Container;
using LorvoNo.Services.Navigation;
using Autofac;
using Xamarin.Forms;

namespace cylaza
{
    public partial class App : Application
    {
        /// <summary>
        /// Screen size in pixels, set by the platform head once the app is loaded.
        /// </summary>
        public static int ScreenWidth;
        /// <summary>
        /// Like ScreenWidth, it stays 0 until the platform head assigns it, so anything reading it
        /// earlier sees 0.
        /// </summary>
        public static int ScreenHeight;
        /// <summary>
        /// These statics start with these values in every process, and nothing in this file changes
        /// them.
        /// </summary>
        public static int idAplicacion = 2;
        public static bool OpenPayProduction = false;
        /// <summary>
        /// Static, so it survives across App instances in one process; it starts false and is set
        /// only after the whole setup has run.
        /// </summary>
        static bool registrado;

        public App()
        {
            // Loads the XAML half of App before any page is created below.
            InitializeComponent();

            // The container and the actions are set up once per process, even when the activity
            // loads a new App.
            if (!registrado)
            {
                // Registrations go on the shared builder before init, so IStorageService can be
                // resolved further down.
                ContainerService.Builder.RegisterType<StorageService>().As<IStorageService>();
                ContainerService.Builder.RegisterType<CryptoService>().As<ICryptoService>();
                ContainerService.Builder.RegisterType<GeoLocatorService>().As<IGeoLocatorService>();
                ContainerService.Builder.RegisterType<OrquestadorServices>().As<IOrquestadorService>();
                ContainerService.init();
                // Actions must be registered before the ProcessAction calls below; the Tasks
                // returned by addActionHandler are not awaited.
                RegistraAcciones(ContainerService.Resolve<INavigationService>());
                // Set last, so if any step above throws, the next App construction repeats the
                // whole setup.
                registrado = true;
            }

            // A stored membership opens the main page; otherwise the user signs in first.
            var navigationService = ContainerService.Resolve<INavigationService>();
            // ProcessAction's Task is not awaited, so the constructor may return before navigation
            // finishes and before MainPage is set.
            if (ContainerService.Resolve<IStorageService>().MembresiaActual() != null)
                navigationService.ProcessAction(Strings.ACTION_PRESENTA_MAIN);
            else
                navigationService.ProcessAction(Strings.ACTION_PRESENTA_LOGIN);
        }

        /// <summary>
        /// Opened from a tapped notification: it is marked as pending and, for a signed-in member,
        /// shown over the main page's first screen.
        /// </summary>
        public App(Notificacion notificacion) : this()
        {
            // Runs before the MainPage check, so the pending mark is stored even when the login
            // page opened instead; its Task is not awaited.
            ContainerService.Resolve<IStorageService>().NotificacionAsync(true);
            // Only a MainPage already in place at this point gets the hook; if this() opened the
            // login page, or navigation has not yet set MainPage, no detail is pushed here.
            if (MainPage is MainPage main)
            {
                // The main page sets its first screen as its Detail when it appears; the notification is pushed over it, once.
                void Muestra(object sender, System.ComponentModel.PropertyChangedEventArgs e)
                {
                    // Every other property change on the page is ignored, so the handler stays
                    // subscribed until Detail is first set.
                    if (e.PropertyName != nameof(MasterDetailPage.Detail))
                        return;
                    // Unsubscribing before the push stops later Detail changes, including any the
                    // push itself causes, from showing the notification again.
                    main.PropertyChanged -= Muestra;
                    ContainerService.Resolve<INavigationService>().ProcessAction(Strings.ACTION_PRESENTA_DETALLE_NOTIFICACION, notificacion);
                }
                // The local function captures main and notificacion, so the notification stays
                // referenced until Detail changes.
                main.PropertyChanged += Muestra;
            }
        }

        /// <summary>
        /// Maps each action string to the view-model and view types ProcessAction will build, one
        /// call per screen with each Task left unawaited; the constructor runs it once per process.
        /// </summary>
        static void RegistraAcciones(INavigationService navigationService)
        {
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_LOGIN, typeof(LoginViewModel), typeof(LoginPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_MAIN, typeof(MainViewModel), typeof(MainPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_REGISTRO, typeof(RegistroViewModel), typeof(RegistroPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_REGISTRO_ASEGURADORA, typeof(RegistroAseguradoraViewModel), typeof(RegistroAseguradoraPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_REGISTRO_MEMBRESIA, typeof(RegistroMembresiaViewModel), typeof(RegistroMembresiaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_REGISTRO_RENOVACION, typeof(RegistroRenovacionViewModel), typeof(RegistroRenovacionPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_MENU_REGISTRO, typeof(MenuRegistroViewModel), typeof(MenuRegistroPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_COMPRA, typeof(CompraViewModel), typeof(CompraPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_PAGARRENOVACION, typeof(PagarRenovacionViewModel), typeof(PagarRenovacionPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_RECUPERA, typeof(RecuperaViewModel), typeof(RecuperaPage));
            // Action and type names differ in several entries (NUESTRA_RED to Red, OFERTA to
            // OfertaLimitada, CONSEJOSVIDEOS to Tips); this mapping, not the name, decides the
            // screen.
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_NUESTRA_RED, typeof(RedViewModel), typeof(RedPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_RESULTADOS_BUSQUEDA, typeof(ResultadosBusquedaViewModel), typeof(ResultadosBusquedaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_CHEQUERA, typeof(ChequeraViewModel), typeof(ChequeraPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_OFERTA, typeof(OfertaLimitadaViewModel), typeof(OfertaLimitadaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_EMERGENCIA, typeof(EmergenciaViewModel), typeof(EmergenciaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_MEDICO, typeof(MedicoViewModel), typeof(MedicoPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_VIDEO, typeof(VideoViewModel), typeof(VideoPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_MEMBRESIA, typeof(MembresiaViewModel), typeof(MembresiaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_MEMBRESIA_CYLAZA, typeof(MembresiasViewModel), typeof(MembresiasPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_BENEFICIARIO, typeof(BeneficiarioViewModel), typeof(BeneficiarioPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_AGREGA_TARJETA, typeof(AgregaTarjetaViewModel), typeof(AgregaTarjetaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_CONSEJOSVIDEOS, typeof(TipsViewModel), typeof(TipsPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_TUTORIAL, typeof(TutorialViewModel), typeof(TutorialPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_SIN_INTERNET, typeof(SinInternetViewModel), typeof(SinInternetPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_GARANTIA, typeof(GarantiaViewModel), typeof(GarantiaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_FACTURACION, typeof(FacturacionViewModel), typeof(FacturacionPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_NOSOTROS, typeof(NosotrosViewModel), typeof(NosotrosPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_WEB, typeof(WebViewModel), typeof(WebPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_POPUP_GENERICO, typeof(PopUpGenericoViewModel), typeof(PopUpGenericoPage));
            // The view type here is FormularioFacturacion, without the Page suffix the other
            // entries use.
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_FORMULARIO_FACTURACION, typeof(FormularioFacturacionViewModel), typeof(FormularioFacturacion));
            // The Notificacion constructor presents this action with the notification as its
            // parameter.
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_DETALLE_NOTIFICACION, typeof(DetalleNotificacionViewModel), typeof(DetalleNotificacionPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_FARMALEAL, typeof(FarmaViewModel), typeof(FarmaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_AGENDACITA, typeof(AgendaCitaViewModel), typeof(AgendaCitaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_NOTIFICACIONES, typeof(NotificacionesViewModel), typeof(NotificacionesPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_RENOVACION, typeof(RenovacionViewModel), typeof(RenovacionPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_BUSCADOR, typeof(BuscadorViewModel), typeof(BuscadorPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_BUSCADOR_TDC, typeof(BuscadorTDCViewModel), typeof(BuscadorTDCPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_DETALLE_SUCURSAL, typeof(DetalleSucursalViewModel), typeof(DetalleSucursalPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_MEMBRESIAS_FACTURABLES, typeof(ListaMembresiasFacturablesViewModel), typeof(ListaMembresiasFacturablesPage));
            // INVITADO and INVITADOB map to the same view-model and page, so both actions open the
            // same screen type.
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_INVITADO, typeof(InvitadoViewModel), typeof(InvitadoPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_INVITADOB, typeof(InvitadoViewModel), typeof(InvitadoPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_EDITA_MEMBRESIA, typeof(EditaMembresiaViewModel), typeof(EditaMembresiaPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_BENEFICIOS, typeof(BeneficiosViewModel), typeof(BeneficiosPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_REGISTRO_BENEFICIARIO, typeof(RegistroBeneficiarioViewModel), typeof(RegistroBeneficiarioPage));
            // MULTITARJETAS opens the Beneficiarios pair, a different screen from BENEFICIARIO and
            // REGISTRO_BENEFICIARIO.
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_MULTITARJETAS, typeof(BeneficiariosViewModel), typeof(BeneficiariosPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_LIMITADO, typeof(LimitadoViewModel), typeof(LimitadoPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_CUPONES, typeof(CuponesViewModel), typeof(CuponesPage));
            navigationService.addActionHandler(Strings.ACTION_PRESENTA_CUPON_DETALLE, typeof(CuponDetalleViewModel), typeof(CuponDetallePage));
        }
    }
}

/*
 * Drives the side menu. CargaOpciones builds a fixed list of headers, each followed by its items,
 * and ActualizaMenu rebuilds the bound MenuItems from that list according to Text. A Text equal to
 * a header's title shows every header with only the open groups expanded, tracked through the
 * indices in lugares; any other Text is a case-insensitive title search. Picking an item navigates
 * to its Action, sends a guest to the invitado screen for a secured item, or, for the logout item,
 * confirms and clears the current membership.
 */
namespace cylaza.ViewModels
{
    using LorvoNo.Services.Container;
    using LorvoNo.ViewModels.Base;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using cylaza.Services.AppCenter;
    using cylaza.Services.Storage;
    using Xamarin.Forms;

    public class MenuViewModel : ViewModelBase
    {
        public ObservableCollection<MasterPageItem> _menuItems { get; set; }
        public List<MasterPageItem> _allMenuItems { get; set; }
        private RegistroError ac = new RegistroError();

        /*** Services ***/
        IStorageService storageService;
        /*** Variables ***/
        ObservableCollection<MasterPageItem> OpcionesAbiertas = new ObservableCollection<MasterPageItem>();
        /// <summary>
        /// Indices into _allMenuItems whose titles have matched Text an odd number of times; in
        /// header mode these mark the open groups.
        /// </summary>
        List<int> lugares = new List<int>();
        string _text;
        /// <summary>
        /// CargaOpciones reads storageService for the Chequera action, so it must run after
        /// Resolve. Any failure goes to ac.RegistroAppCenter and leaves the menu empty.
        /// </summary>
        public MenuViewModel()
        {
            try
            {
                MenuItems = new ObservableCollection<MasterPageItem>();
                storageService = ContainerService.Resolve<IStorageService>();
                CargaOpciones();
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }

        }
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }
        public ObservableCollection<MasterPageItem> MenuItems
        {
            get => _menuItems;
            set
            {
                _menuItems = value;
                RaisePropertyChanged(() => MenuItems);
            }
        }
        /// <summary>
        /// Read from storage on every get; the setter ignores the value.
        /// </summary>
        public string UsuarioNombre { get { return storageService.MembresiaActual().NOMBRE_TARJETA; } set { } }
        public ICommand EditaMembresiaCommand { get { return new Command(async () => await EditaMembresia()); } }
        async Task EditaMembresia()
        {
            await navigationService.ProcessAction("edita_membresia");
        }
        public ICommand CambioCommand { get { return new Command<string[]>(async (string[] text) => await Cambio(text)); } }
        async Task Cambio(string[] text)
        {
            // Only text[0] is used. An empty or null entry falls back to the first header's title,
            // which toggles that group.
            Text = string.IsNullOrEmpty(text[0]) ? "Red médica y descuentos" : text[0];
            ActualizaMenu();
        }
        public ICommand SearchCommand => new Command<string>(async (string text) => await Cambio(new[] { text }));
        // The profile opens "Mi membresía" (the guest screen for a guest).
        public ICommand SeleccionoPerfilCommand => new Command(async () => await PresentaOpcion(_allMenuItems.First(i => i.Action == "membresia")));
        public ICommand PresentaCommand { get { return new Command<MasterPageItem>(async (MasterPageItem item) => await PresentaOpcion(item)); } }
        async Task PresentaOpcion(MasterPageItem item)
        {
            try
            {
                // The version row is also a header; returning here keeps a tap on it from becoming
                // a filter.
                if (item.Title.Contains("Versión"))
                {
                    return;
                }

                if (!item.Header)
                {
                    if (item.Action == "salir")
                    {
                        // Declining leaves the session as it is; accepting clears the stored
                        // current membership before going to login.
                        var result = await dialogService.ShowConfirmAsync("¿Está seguro que desea cerrar su sesión?", "Cerrar sesión", "Cerrar", "No");
                        if (!result)
                        {
                            return;
                        }

                        await storageService.GuardaMembresiaActualAsync(null);
                        await navigationService.ProcessAction("login");
                        return;
                    }
                    else
                    {
                        // Secured items need a non-guest membership; a guest is sent to the
                        // invitado screen instead.
                        if (item.Secured && storageService.MembresiaActual().Invitado)
                        {
                            await navigationService.ProcessAction("invitado");
                            return;

                        }
                        await navigationService.ProcessAction(item.Action);
                    }
                }
                else
                {

                    // A header sets Text to its exact title, which ActualizaMenu treats as an open
                    // or close toggle for that group.
                    Text = item.Title;
                    ActualizaMenu();
                }
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
        }

        void ActualizaMenu()
        {
            // Copies the previous list into OpcionesAbiertas before MenuItems is cleared and
            // refilled.
            if (OpcionesAbiertas != null)
            {
                OpcionesAbiertas.Clear();
            }
            foreach (var item in MenuItems)
            {
                OpcionesAbiertas.Add(item);
            }
            MenuItems.Clear();
            // When the current membership has banMuestraCupones false, the Chequera y destacados
            // and Mis Cupones items are left out of open groups.
            bool banCupones = storageService.MembresiaActual().banMuestraCupones;
            if (string.IsNullOrEmpty(Text))
            {
                foreach (var item in _allMenuItems)
                {
                    MenuItems.Add(item);
                }

            }
            else
            {
                // bandera holds whether the last header passed is open, so the items after it
                // follow that header's state.
                bool bandera = false;
                int posicion = 0;
                // Each matching title flips its index: it is added if absent and removed if
                // present. At start, Text is "Red médica y descuentos", which upper-cases to the
                // first header's title, so index 0 is added and that group opens; a second tap on
                // that header removes 0 and closes it. A search that matches a header's title
                // flips that header too. Indices of matching items are flipped as well, but only
                // headers' indices are read.
                foreach (var item in _allMenuItems)
                {
                    if (item.Title.ToUpper().Contains(Text.ToUpper()))
                    {
                        posicion = _allMenuItems.IndexOf(item);
                        if (!lugares.Contains(posicion))
                        {
                            lugares.Add(posicion);

                        }
                        else
                        {
                            lugares.Remove(posicion);
                            Console.WriteLine(lugares);
                        }
                    }
                }
                // When the text is a header's title (a tapped header), every header is shown, and
                // only the children of toggled headers are listed with them; otherwise a plain
                // title search is done.
                if (_allMenuItems.Any(i => i.Header && i.Title.ToUpper() == Text.ToUpper()))
                {
                    foreach (var item in _allMenuItems)
                    {
                        if (item.Header)
                        {
                            MenuItems.Add(item);
                            if (lugares.Contains(_allMenuItems.IndexOf(item)))
                            {
                                bandera = true;
                            }
                            else
                            {
                                bandera = false;
                            }
                        }

                        else
                        {
                            if (bandera)
                            {
                                if (!banCupones)
                                {
                                    if (!(item.Title == "Chequera y destacados" || item.Title == "Mis Cupones"))
                                        MenuItems.Add(item);
                                }
                                else
                                    MenuItems.Add(item);

                            }
                        }
                    }
                }
                else
                {
                    // Search mode keeps any header or item whose title contains Text, ignoring
                    // letter case.
                    foreach (var item in _allMenuItems)
                    {

                        if (item.Title.ToUpper().Contains(Text.ToUpper()))
                        {
                            MenuItems.Add(item);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// The headers group the items that follow them, up to the next header.
        /// </summary>
        void CargaOpciones()
        {
            // The Chequera item's action is chosen from the current membership's BeneficioDesc,
            // read once here, so it reflects the membership at construction time.
            _allMenuItems = new List<MasterPageItem> {



             #region Red
                new MasterPageItem { Title="RED MÉDICA Y DESCUENTOS", Header=true, Secured=false },
                new MasterPageItem { Title="Nuestra red médica", IconSource="menuredmedicaredh.png", Action="red", Detail=true, Secured = false },
                new MasterPageItem { Title="Buscador directorio médico", IconSource="menuredmedicabuscador.png", Action="buscador", Detail=true, Secured = false },
                new MasterPageItem { Title="Buscador TDConsentido", IconSource="menuredmedicabuscadortdc.png", Action="buscador_tdc", Detail=true, Secured = false },

                new MasterPageItem { Title="Chequera y destacados", IconSource="menuredmedicachequera.png", Action=storageService.MembresiaActual().BeneficioDesc ? "_chequera" : "_limitado" , Detail=true, Secured = true  },
				new MasterPageItem { Title="Oferta limitada", IconSource="menuredmedicaoferta.png", Action="oferta", Detail=true, Secured = true },
                new MasterPageItem { Title="Mis Cupones", IconSource="menuredmedicacupones.png", Action="cupones", Detail=true, Secured = true },
                #endregion


                #region Emergencia, médico y Farmacia
                new MasterPageItem { Title="EMERGENCIA, MÉDICO Y FARMACIA", Header=true, Secured=true },
                new MasterPageItem { Title="Emergencia y ambulancia 24/7", IconSource="menuemergenciaambulanica.png", Action="emergencia", Detail=true, Secured = true },
                new MasterPageItem { Title="Médico 24/7", IconSource="menuemergenciamedico.png", Action="medico", Detail=true, Secured = true },
                new MasterPageItem { Title="Video - Asesoría Médica", IconSource="iconoclicktodoc.png", Action="video", Detail=true, Secured = true },
                new MasterPageItem { Title="FarmaCylaza", IconSource="menuemergenciafarmaleal.png", Action="farmaleal", Detail=true, Secured = true },
                #endregion

                #region Membresía
                new MasterPageItem { Title="MEMBRESÍA", Header=true, Secured=false },
                new MasterPageItem { Title="Mi membresía", IconSource="menumembresiamembresia.png", Action="membresia", Detail=true, Secured = true },
                new MasterPageItem { Title="Membresías CYLAZA", IconSource="menumembresiamembresias.png", Action="membresia_cylaza", Detail=true, Secured=false },
                new MasterPageItem { Title="Beneficios adicionales", IconSource="menumembresiabeneficios.png", Action="beneficios", Detail=true, Secured=true },
                new MasterPageItem { Title="Mi beneficiario", IconSource="menumembresiabeneficiarios.png", Action="beneficiario", Detail=true, Secured=true },
                new MasterPageItem { Title="Multi tarjetas", IconSource="menumembresiamembresias.png", Action="multitarjetas", Detail=true, Secured=true },
                new MasterPageItem { Title="Agenda tu cita", IconSource="menuemergenciaambulanica.png", Action="agenda_cita", Detail=true, Secured = false },
                #endregion

                #region Otros
                new MasterPageItem { Title="OTROS", Header=true, Secured=false },
                new MasterPageItem { Title="Condición general y formatos", IconSource="menuotroscondiciones.png", Action="condiciones", Detail=true, Secured=false },
                new MasterPageItem { Title="Notificaciones", IconSource="menuotrosnotificaciones.png", Action="notificaciones", Detail=true ,  Secured=true},
                new MasterPageItem { Title="Consejos de Salud", IconSource="consejos.png", Action="consejosvideos", Detail=true ,  Secured=true},
                new MasterPageItem { Title="Tutorial", IconSource="menuotrostutorial.png", Action="tutorial", Detail=true, Secured=false },
                new MasterPageItem { Title="¿Sin Internet?", IconSource="menuotrossinternet.png", Action="sin_interenet", Detail=true, Secured=false },
                new MasterPageItem { Title="Garantía de servicio", IconSource="menuotrosgarantia.png", Action="garantia", Detail=true, Secured=false },
                new MasterPageItem { Title="Facturación", IconSource="menuotrosfacturacion.png", Action="facturacion", Detail=true, Secured=true },
                new MasterPageItem { Title="Nosotros", IconSource="menuotrosnosotros.png", Action="nosotros", Detail=true, Secured=false },
                new MasterPageItem { Title="Cerrar sesión", IconSource="power.png", Action="salir", Detail=true, Secured=false },
                new MasterPageItem { Title="Versión "+Xamarin.Forms.Application.Current.Resources["Version"], Header=true },
             #endregion
            };


            // Setting Text to the first header's title and rebuilding the menu opens that group on
            // first display.
            Text = "Red médica y descuentos";
            ActualizaMenu();
        }
    }
}

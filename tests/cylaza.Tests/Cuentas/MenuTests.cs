/*
 * Checks the side menu of the master-detail shell: which titles each membership gets, the "OTROS"
 * group expanding, search filtering, the profile tap, and logout with its confirmation. Visible
 * titles come from MenuItems, while _allMenuItems holds every item, hidden ones included.
 */
using System.Linq;
using cylaza.Services.Storage;
using cylaza.ViewModels;
using cylaza.Views;
using HeadlessForms;
using LorvoNo.Services.Container;
using Xamarin.Forms;
using Xunit;

namespace cylaza.Tests.Cuentas
{
    [Collection("app")]
    public class MenuTests
    {
        public MenuTests() => Plataforma.Servidor();

        /// <summary>
        /// The casts assume the main page is a MasterDetailPage whose master is a NavigationPage
        /// showing a MenuPage; any other shape throws InvalidCastException.
        /// </summary>
        static MenuPage Pagina() => Headless.Run(() => (MenuPage)((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Master).CurrentPage);

        static string[] Titulos() => Headless.Run(() => ((MenuViewModel)Pagina().BindingContext).MenuItems.Select(i => i.Title).ToArray());

        [Fact]
        public void The_menu_follows_the_membership_filters_by_search_and_opens_the_profile()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            Assert.Contains("Mis Cupones", Titulos());
            Assert.Contains(((MenuViewModel)Pagina().BindingContext)._allMenuItems, i => i.Action == "_chequera");

            Plataforma.IniciaSesion("luis.hernandez@correo.example", "5678");
            var menu = Pagina();
            Assert.Equal("Luis Hernández Ruiz", Headless.Run(() => ((MenuViewModel)menu.BindingContext).UsuarioNombre));
            Assert.Contains("OTROS", Titulos());
            Assert.Contains("Nuestra red médica", Titulos());
            Assert.DoesNotContain("Mis Cupones", Titulos());
            Assert.DoesNotContain("Chequera y destacados", Titulos());
            var vm = (MenuViewModel)menu.BindingContext;
            // Presenting the "OTROS" item expands it, so its children such as "Cerrar sesión" join
            // the visible titles.
            Plataforma.Ejecuta(vm.PresentaCommand, vm._allMenuItems.First(i => i.Title == "OTROS"));
            Assert.Contains("Cerrar sesión", Titulos());

            // Each search works on all items, not on the previous result: "nosotros" finds its
            // item right after "tarjetas" had narrowed the list to one.
            Headless.Run(() => { var busca = menu.FindByName<SearchBar>("SearchBar"); busca.Text = "tarjetas"; busca.OnSearchButtonPressed(); return 0; });
            Assert.Equal(new[] { "Multi tarjetas" }, Titulos());
            Headless.Run(() => { var busca = menu.FindByName<SearchBar>("SearchBar"); busca.Text = "nosotros"; busca.OnSearchButtonPressed(); return 0; });
            Assert.Equal(new[] { "Nosotros" }, Titulos());

            Plataforma.Menu("nosotros");
            Plataforma.Espera<NosotrosPage>();
            // The profile tap is the first gesture recognizer of the first child of the first
            // child of the root StackLayout, so changing the menu header layout breaks this path.
            var perfil = Headless.Run(() => (TapGestureRecognizer)((StackLayout)((StackLayout)((StackLayout)menu.Content).Children[0]).Children[0]).GestureRecognizers[0]);
            Plataforma.Ejecuta(perfil.Command, perfil.CommandParameter);
            Plataforma.Espera<MembresiaPage>();
        }

        [Fact]
        public void Logout_asks_first_and_then_clears_the_membership()
        {
            Plataforma.IniciaSesion("ana.garcia@correo.example", "1234");
            // The answer is set before the menu action, so the logout confirmation gets "no" and
            // the shell must stay the main page.
            Plataforma.Responde(false);
            Plataforma.Menu("salir");
            Assert.True(Headless.Until(() => Plataforma.Dialogos.Contains("cerrar su sesión")), Plataforma.Dialogos);
            Assert.IsType<MainPage>(Headless.Run(() => Application.Current.MainPage));

            Plataforma.Responde(true);
            Plataforma.Menu("salir");
            Plataforma.Espera<LoginPage>();
            Assert.Null(Headless.Run(() => ContainerService.Resolve<IStorageService>().MembresiaActual()));
            Plataforma.Inicia(reinicio: true);
            Plataforma.Espera<LoginPage>();
        }
    }
}

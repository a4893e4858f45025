/*
 * Adds a street map showing the user's location to the page, then, each time the page appears,
 * passes the first child of ContentMap to the view model's map-loading command if that command can
 * run.
 */
using LorvoNo.Widgets;
using cylaza.Mapa;
using cylaza.ViewModels;
using Xamarin.Forms;

namespace cylaza.Views
{
    public partial class RedPage : CustomNavBar
    {
        public RedPage()
        {
            InitializeComponent();
            this.Appearing += RedPage_Appearing;
            var map = new CustomMap { HeightRequest = 200, WidthRequest = 320, IsShowingUser = true, MapType = Xamarin.Forms.Maps.MapType.Street };
            ContentMap.Children.Add(map);

            IsRoot = true;
        }

        private void RedPage_Appearing(object sender, System.EventArgs e)
        {
            var vm = (RedViewModel)this.BindingContext;
            if (vm.CargaMapaCommand.CanExecute(null))
            {
                // This is the map added in the constructor only if ContentMap held no children
                // before it was added.
                vm.CargaMapaCommand.Execute(ContentMap.Children[0]);
            }
        }
    }
}

using LorvoNo.Services.Container;
using LorvoNo.Services.Navigation;
using LorvoNo.Views.Base;

namespace cylaza.Views
{
    /// <summary>
    /// Base page of the app's screens: the bar shows appName as its title.
    /// </summary>
    public class CustomNavBar : PageBase
    {
        public string appName
        {
            get => Title;
            set => Title = value;
        }

        public INavigationService NavigationService => ContainerService.Resolve<INavigationService>();

        /// <summary>
        /// Closes this page, returning to the one beneath it.
        /// </summary>
        public void Hide()
        {
            NavigationService.PopPage();
        }
    }
}

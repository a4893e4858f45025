/*
 * Loads a news feed of FeedConsejos from the NetworkManager singleton into the bound FeedList and
 * opens the selected item's guid through the "web" navigation action. CargaTipsCommand starts the
 * load. Errors during loading are logged through RegistroError rather than shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.Services.Remote;
using LorvoNo.ViewModels.Base;
using RestSharp.Serializers;
using cylaza.Model;
using cylaza.Network;
using cylaza.Services.AppCenter;
using cylaza.Views;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class TipsViewModel : ViewModelBase
    {
        FeedConsejos selectedItem;
        ObservableCollection<FeedConsejos> feedList;

        RegistroError ac = new RegistroError();

        public TipsViewModel()
        {
        }

        public ObservableCollection<FeedConsejos> FeedList
        {
            get { return feedList; }
            set
            {
                // The notification is raised only when a different collection reference is
                // assigned.
                if (feedList != value)
                {
                    feedList = value;
                    OnPropertyChanged("FeedList");
                }
            }
        }

        public ICommand CargaTipsCommand => new Command(async () => await CargaTips());

        private async Task CargaTips()
        {
            try
            {
                // GetNewsFeedAsync is async void and is not awaited, so CargaTips returns before
                // the feed arrives. Errors from the fetch are caught and logged inside
                // GetNewsFeedAsync itself.
                GetNewsFeedAsync();
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        public FeedConsejos SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                    // Fire and forget; a failure in navigation is not observed here. A cleared
                    // selection opens nothing.
                    if (selectedItem != null)
                        OpenWebPageAsync();
                }
            }
        }

        #region Loading News

        public async void GetNewsFeedAsync()
        {
            try
            {
                List<FeedConsejos> lista = await NetworkManager.Instance.GetSyncFeedAsync();
                // Each load replaces the whole collection, so the view rebinds to a new list
                // rather than receiving per-item updates.
                FeedList = new ObservableCollection<FeedConsejos>(lista);
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        #endregion

        #region Load WebView with URL
        //Di clic sobre el articulos asigna la URL predefinida para cargar la página relacionada para buscarlo.
        private async Task OpenWebPageAsync()
        {
            // The guid is passed as the navigation data of the "web" action.
            await navigationService.ProcessAction("web",selectedItem.guid);
        }
        #endregion
    }
}

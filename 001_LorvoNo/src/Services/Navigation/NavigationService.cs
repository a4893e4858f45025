/*
 * Maps action names to view-model and page types, creates and binds both on request, and places
 * the page into the app's current navigation structure. An action must be registered with
 * addActionHandler before ProcessAction or PopModal(action) can use it. PresentPage chooses a
 * placement from the page's PageBase flags and from whether Application.Current.MainPage is a
 * MasterDetailPage or a NavigationPage. PopPage and CurrentPage check the same two shapes. Most
 * returned tasks are already complete, and the push and pop calls inside them are started without
 * being awaited.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;
using LorvoNo.ViewModels.Base;
using LorvoNo.Views.Base;
using LorvoNo.Views;

namespace LorvoNo.Services.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Maps an action name to its view-model type. addActionHandler fills this together with
        /// actionsView, so both hold the same keys.
        /// </summary>
        public Dictionary<string, Type> actionsViewModel = new Dictionary<string, Type>();
        public Dictionary<string, Type> actionsView = new Dictionary<string, Type>();

        public NavigationService()
        {

        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for an action that is already registered, before
        /// any task is returned. A duplicate in the first dictionary stops the second Add from
        /// running.
        /// </summary>
        public Task addActionHandler(string action, Type ViewModelType, Type ViewType)
        {
            actionsViewModel.Add(action, ViewModelType);
            actionsView.Add(action, ViewType);

            return Task.FromResult(false);
        }

        public Task ProcessAction(string action)
        {
            return ProcessAction(action, null);
        }

        public Task ProcessAction(string action, object parameter)
        {
            // If the action is unregistered or the type is not a ViewModelBase, viewModel stays
            // null and the call does nothing.
            ViewModelBase viewModel = null;
            try
            {
                viewModel = Activator.CreateInstance(actionsViewModel[action]) as ViewModelBase;
            }
            catch (Exception) { }
            if (viewModel != null)
            {
                try
                {
                    var view = Activator.CreateInstance(actionsView[action]) as Page;
                    if (view != null)
                    {
                        // The binding context is set first, so changes raised during
                        // initialization already reach the page. The initialization task is not
                        // awaited, so the page is presented right away.
                        view.BindingContext = viewModel;
                        viewModel.InitializeAsync(parameter);
                        PresentPage(view);
                    }
                }
                catch (Exception)  { }
            }

            return Task.FromResult(false);
        }

        public Task PresentPage(Page page)
        {
            // A plain Page, or a PageBase flagged IsMainNoNav, replaces the whole main page with
            // no navigation bar.
            if (!(page is PageBase) || (page as PageBase).IsMainNoNav)
            {
                Application.Current.MainPage = page;

            }
            else if ((page as PageBase).IsMain)
            {
                // An IsMain page becomes the root of a new NavigationPage that replaces the main
                // page. Bar colors come from the Color resources AppBarBackgroundColor and
                // AppBarTextColor, and the page's own BarBackgroundColor overrides the background
                // when set. For example, a page with BarBackgroundColor Red gets a red bar with
                // the resource text color.
                PageBase pageBase = page as PageBase;
                NavigationPage.SetBackButtonTitle(page, "");
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS the custom TitleView is attached before the page is wrapped.
                    NavigationPage.SetTitleView(pageBase, new TitleView());
                }
                var detailPage = new NavigationPage(pageBase);

                detailPage.BarBackgroundColor = (Color)Application.Current.Resources["AppBarBackgroundColor"];
                detailPage.BarTextColor = (Color)Application.Current.Resources["AppBarTextColor"];

                if (pageBase.BarBackgroundColor.HasValue)
                {
                    detailPage.BarBackgroundColor = pageBase.BarBackgroundColor.Value;
                }

                Application.Current.MainPage = detailPage;
            }
            else
            {
                PageBase pageBase = page as PageBase;
                NavigationPage.SetBackButtonTitle(page, "");
                // Other pages are placed relative to the current main page. If the main page is
                // neither a MasterDetailPage nor a NavigationPage, nothing is shown.
                if (Application.Current.MainPage is MasterDetailPage)
                {
                    MasterDetailPage masterDetailPage = Application.Current.MainPage as MasterDetailPage;
                    // An IsRoot page starts a fresh navigation stack as the detail and closes the
                    // master panel.
                    if (pageBase.IsRoot)
                    {
                        var detailPage = new NavigationPage(page);
                        detailPage.BarBackgroundColor = (Color)Application.Current.Resources["AppBarBackgroundColor"];
                        detailPage.BarTextColor = (Color)Application.Current.Resources["AppBarTextColor"];
                        masterDetailPage.Detail = detailPage;
                        masterDetailPage.IsPresented = false;
                    }
                    else
                    {
                        // A non-root page is placed only when the detail is a NavigationPage.
                        // IsModal sends it to the modal stack; otherwise it is pushed onto the
                        // detail stack.
                        if (masterDetailPage.Detail is NavigationPage)
                        {
                            if (pageBase.Icon != null)
                            {
                                NavigationPage.SetTitleIcon(page, page.Icon);
                            }
                            if (pageBase.IsModal)
                            {
                                masterDetailPage.Detail.Navigation.PushModalAsync(page);
                            }
                            else
                            {
                                (masterDetailPage.Detail as NavigationPage).PushAsync(page);
                                masterDetailPage.IsPresented = false;
                                // After each non-modal push, subscribers to
                                // CheckBackNavigationButton receive the pushed page.
                                MessagingCenter.Send<NavigationService, PageBase>(this, "CheckBackNavigationButton", pageBase);
                            }
                        }
                    }
                }
                else if (Application.Current.MainPage is NavigationPage)
                {
                    // When the main page is a NavigationPage, pages on iOS get the TitleView
                    // before being pushed, modally or onto the stack.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        NavigationPage.SetTitleView(pageBase, new TitleView());
                    }
                    NavigationPage navigationPage = Application.Current.MainPage as NavigationPage;
                    if (pageBase.IsModal)
                    {
                        navigationPage.Navigation.PushModalAsync(page);
                    }
                    else
                    {
                        navigationPage.PushAsync(page);
                        MessagingCenter.Send<NavigationService, PageBase>(this, "CheckBackNavigationButton", pageBase);
                    }
                }
            }


            // The result is true even when no branch placed the page.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Pops one page from the detail stack or from the main navigation stack. Any other
        /// main-page shape is left unchanged, and the pop is not awaited.
        /// </summary>
        public Task PopPage()
        {
            if (Application.Current.MainPage is MasterDetailPage)
            {
                MasterDetailPage masterDetailPage = Application.Current.MainPage as MasterDetailPage;
                if (masterDetailPage.Detail is NavigationPage)
                {
                    masterDetailPage.Detail.Navigation.PopAsync();
                }
            }
            else if (Application.Current.MainPage is NavigationPage)
            {
                (Application.Current.MainPage as NavigationPage).Navigation.PopAsync();
            }

            return Task.FromResult(true);
        }

        public Task PopPage(int count)
        {
            // Each iteration starts a pop without awaiting it. A count of zero or less pops
            // nothing.
            for (int i = 0; i < count; i++)
            {
                this.PopPage();
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns the top page of the detail stack or the main navigation stack. If the main page
        /// is a MasterDetailPage whose detail is not a NavigationPage, the MasterDetailPage itself
        /// is returned.
        /// </summary>
        public Page CurrentPage()
        {
            if (Application.Current.MainPage is MasterDetailPage)
            {
                MasterDetailPage masterDetailPage = Application.Current.MainPage as MasterDetailPage;
                if (masterDetailPage.Detail is NavigationPage)
                {
                    return (masterDetailPage.Detail as NavigationPage).CurrentPage;
                }
            }
            else if (Application.Current.MainPage is NavigationPage)
            {
                return (Application.Current.MainPage as NavigationPage).CurrentPage;

            }
            return Application.Current.MainPage;
        }

        public async Task  PopModal()
        {
            // If the main page is not a NavigationPage, the cast yields null. The resulting
            // exception, like any other failure of the pop, shows a notice dialog instead.
            try {
            await (Application.Current.MainPage as NavigationPage).Navigation.PopModalAsync();
            }catch(Exception)
            {
                await UserDialogs.Instance.AlertAsync("Sección temporalmente en desarrollo. Disculpe las molestias.", "Aviso", "Aceptar");
            }
        }
        public Task PopModal(string action)
        {
            return PopModal(action, null);
        }

        /// <summary>
        /// Closes the current modal, then pushes the action's page onto the main navigation stack
        /// and binds a new view model to it. Unlike ProcessAction, the page is pushed before its
        /// view model is created and bound.
        /// </summary>
        public Task PopModal(string action, object parameter)
        {
            ViewModelBase viewModel = null;
            var navigationPage = Application.Current.MainPage as NavigationPage;
            try
            {
                navigationPage.Navigation.PopModalAsync();
                var view = Activator.CreateInstance(actionsView[action]) as Page;

                navigationPage.Navigation.PushAsync(view);

                viewModel = Activator.CreateInstance(actionsViewModel[action]) as ViewModelBase;
                view.BindingContext = viewModel;
                viewModel.InitializeAsync(parameter);
            }
            catch (Exception){
                // Any failure, such as an unregistered action or a main page that is not a
                // NavigationPage, shows the notice dialog without awaiting it.
                UserDialogs.Instance.AlertAsync("Sección temporalmente en desarrollo. Disculpe las molestias.", "Aviso", "Aceptar");

            }


            return Task.FromResult(false);
        }

    }
}

/*
 * Base class for view models. It resolves the dialog and navigation services from the container
 * once per instance and exposes IsBusy and IsPago with change notifications. It also provides the
 * InitializeAsync hook, which NavigationService calls with the navigation parameter after binding
 * the view model to its page.
 */
using LorvoNo.Services.Container;
using LorvoNo.Services.Dialog;
using LorvoNo.Services.Navigation;

using Microsoft.AppCenter.Analytics;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorvoNo.ViewModels.Base
{
    public abstract class ViewModelBase : ExtendedBindableObject
    {
        protected readonly IDialogService dialogService;
        protected readonly INavigationService navigationService;

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }


        private bool _isPago;

        public bool IsPago
        {
            get { return _isPago; }
            set
            {
                _isPago = value;
                RaisePropertyChanged(() => IsPago);
            }
        }

        public ViewModelBase()
        {
            dialogService = ContainerService.Resolve<IDialogService>();
            navigationService = ContainerService.Resolve<INavigationService>();
        }

        /// <summary>
        /// The default ignores the navigation data and returns a completed task.
        /// </summary>
        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }

        public void AnalyticsEvents(string Modulo, string Evento, string Accion)
        {
            try
            {
                // Sends the event under the module name, with one property mapping Evento to
                // Accion. If tracking throws, a fixed fallback event is sent instead.
                Analytics.TrackEvent(Modulo, new Dictionary<string, string> { { Evento, Accion } });
            }
            catch (Exception)
            {
                Analytics.TrackEvent("Analytics", new Dictionary<string, string> { { "Error", "Ocurrio un error al registrar analytics" } });
            }
        }
    }
}

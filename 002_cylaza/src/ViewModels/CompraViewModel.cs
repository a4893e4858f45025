using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using LorvoNo.ViewModels.Base;
using cylaza.Model;
using cylaza.Services.AppCenter;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Shows the memberships bought, lets the buyer download the beneficiary form F-448-14 for
    /// each one and then signs in with the account just created.
    /// </summary>
    public class CompraViewModel : ViewModelBase
    {
        private ObservableCollection<DetalleCompra> _detalles = new ObservableCollection<DetalleCompra>();
        private RegistroError ac = new RegistroError();

        public ObservableCollection<DetalleCompra> Detalles
        {
            get => _detalles;
            set
            {
                _detalles = value;
                RaisePropertyChanged(() => Detalles);
            }
        }

        /// <summary>
        /// navigationData is the List of DetalleCompra sent by RegistroMembresiaViewModel.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            foreach (var detalle in (List<DetalleCompra>)navigationData)
            {
                detalle.BackgroundColor = ((Color)Application.Current.Resources["AppOrangeColor"]).ToHex();
                detalle.TextColor = Color.White.ToHex();
                Detalles.Add(detalle);
            }
        }

        public ICommand DownloadFormatCommand => new Command<DetalleCompra>(async (detalle) => await DownloadFormat(detalle));

        private async Task DownloadFormat(DetalleCompra detalle)
        {
            try
            {
                await navigationService.ProcessAction("web", "https://www.membresias.example/formatos/F-448-14.pdf");
                detalle.isDownloaded = true;
                // DetalleCompra raises no change events, so the row is put back to redraw it.
                var indice = Detalles.IndexOf(detalle);
                Detalles.RemoveAt(indice);
                Detalles.Insert(indice, detalle);
            }
            catch (Exception e)
            {
                ac.RegistroAppCenter(e);
            }
        }

        public ICommand ContinuarCommand => new Command(async () => await Continuar());

        /// <summary>
        /// LoginViewModel subscribes to QuickAccessLogin when the login page is created, so the
        /// message is sent after navigating there.
        /// </summary>
        private async Task Continuar()
        {
            await navigationService.ProcessAction("login");
            MessagingCenter.Send(this, "QuickAccessLogin", new[] { Detalles[0].Datos.CORREO, Detalles[0].Datos.PIN });
        }
    }
}

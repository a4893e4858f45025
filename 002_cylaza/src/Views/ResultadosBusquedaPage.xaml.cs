/*
 * Shows search results and lets a tapped item be chosen: TapCommand passes the tapped item to
 * FilterButtonClicked, which opens an action sheet with one option. Choosing it saves the item as
 * a DetalleSucursal through the container's IStorageService, sends RefreshMapMessage, then calls
 * Hide. Every catch block passes the exception to ac.RegistroAppCenter.
 */
using System;
using System.Windows.Input;
using cylaza.Messages.ResultadosBusqueda;
using cylaza.Model;
using cylaza.Services.AppCenter;
using cylaza.Services.Storage;
using cylaza.ViewModels;
using LorvoNo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultadosBusquedaPage : CustomNavBar
    {
        /// <summary>
        /// Created in the constructor and used only in the catch blocks.
        /// </summary>
        private RegistroError ac;
        public ResultadosBusquedaPage()
        {
            InitializeComponent();
            BindingContext = new ResultadosBusquedaViewModel();
            ac = new RegistroError();
        }

        /// <summary>
        /// Both properties default to true, so each button counts as shown unless XAML or a caller
        /// sets it to false.
        /// </summary>
        public static readonly BindableProperty ShowAddButtonProperty =
            BindableProperty.Create(nameof(ShowAddButton), typeof(bool), typeof(ResultadosBusquedaPage), true);

        public static readonly BindableProperty ShowFilterButtonProperty =
            BindableProperty.Create(nameof(ShowFilterButton), typeof(bool), typeof(ResultadosBusquedaPage), true);

        public bool ShowAddButton
        {
            get { return (bool)GetValue(ShowAddButtonProperty); }
            set { SetValue(ShowAddButtonProperty, value); }
        }

        public bool ShowFilterButton
        {
            get { return (bool)GetValue(ShowFilterButtonProperty); }
            set { SetValue(ShowFilterButtonProperty, value); }
        }

        /// <summary>
        /// Each read builds a new Command, whose command parameter arrives as sender.
        /// </summary>
        public ICommand TapCommand => new Command(FilterButtonClicked);

        void AddButtonClicked(object sender, System.EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        private async void FilterButtonClicked(object sender)
        {
            try
            {
                if (sender != null)
                {
                    // A parameter that is not a DetalleSucursal becomes null here and is still
                    // passed on.
                    var detailSucursal = sender as DetalleSucursal;

                    var options = new string[] { "Ver detalle completo" };

                    ActionSheetOptionsAction(detailSucursal, options);
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        public async void ActionSheetOptionsAction(DetalleSucursal detalleSucursal, string[] options)
        {
            try
            {
                // Cancelling or dismissing gives "Cancelar" or null, which never equals
                // options[0], so nothing is saved.
                string action = await DisplayActionSheet("Opciones", "Cancelar", null, options);

                if (action == options[0])
                {
                    var stService = LorvoNo.Services.Container.ContainerService.Resolve<IStorageService>();
                    stService.GuardaDetalleSucursalSeleccionada(detalleSucursal);

                    // Sent after the save, so the selection is already stored when subscribers get
                    // the message.
                    MessagingCenter.Send<ResultadosBusquedaPage>(this, RefreshMapMessage.MessageName);

                    Hide();
                }
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }
    }
}

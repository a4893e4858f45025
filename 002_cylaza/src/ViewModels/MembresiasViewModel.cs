/*
 * Loads membership types from the orquestador, sorts them from highest to lowest price and wraps
 * each in a ContenedorTarjetaMembresias. Each wrapper tracks whether its card shows more or less
 * detail. Each wrapper keeps a reference to this view model and calls recarga whenever its toggle
 * is set. recarga swaps Tarjetas for a new list holding the same items, which raises the Tarjetas
 * change notification again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using Newtonsoft.Json;
using cylaza.Model;
using cylaza.Services.Orquestador;
using cylaza.Services.Storage;
using Xamarin.Forms;
using System.Windows.Input;
using LorvoNo.Constants;
using LorvoNo.Services.Remote;
using cylaza.Services.AppCenter;

namespace cylaza.ViewModels
{
    public class MembresiasViewModel : ViewModelBase
    {
        readonly IStorageService storageService;
        readonly IOrquestadorService orquestadorService;

        /// <summary>
        /// The ac field initializer runs before this body, so ac is already set when a resolution
        /// failure is caught. After such a failure the service fields stay null, and CargaTarjetas
        /// then throws into its own catch.
        /// </summary>
        public MembresiasViewModel()
        {
            try
            {
                storageService = ContainerService.Resolve<IStorageService>();
                orquestadorService = ContainerService.Resolve<IOrquestadorService>();
            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
            }
        }

        private RegistroError ac = new RegistroError();

        List<ContenedorTarjetaMembresias> _tarjetas;

        public List<ContenedorTarjetaMembresias> Tarjetas
        {
            get => _tarjetas;
            set
            {
                _tarjetas = value;
                RaisePropertyChanged(() => Tarjetas);
            }
        }

        /// <summary>
        /// Per-card wrapper. MuestraMas and MuestraMenos are always opposite because each setter
        /// writes the other backing field directly.
        /// </summary>
        public class ContenedorTarjetaMembresias : ViewModelBase
        {
            public Tarjeta Tarjeta { get; set; }
            public MembresiasViewModel viewModel { get; set; }

            public ContenedorTarjetaMembresias(Tarjeta Tarjeta, MembresiasViewModel viewModel)
            {
                this.Tarjeta = Tarjeta;
                this.viewModel = viewModel;

                // Setting MuestraMenos here already calls viewModel.recarga. During the first
                // load, Tarjetas is still null, so that call does nothing; on a reload it copies
                // the previous list.
                MuestraMenos = true;
            }

            bool _muestraMas;
            bool _muestraMenos;
            /// <summary>
            /// Setting either flag, even to its current value, raises both notifications and
            /// rebuilds the parent list through recarga. Example: MuestraMas = true leaves
            /// MuestraMenos false.
            /// </summary>
            public bool MuestraMas
            {
                get => _muestraMas;
                set
                {
                    _muestraMas = value;
                    _muestraMenos = !_muestraMas;
                    RaisePropertyChanged(() => MuestraMas);
                    RaisePropertyChanged(() => MuestraMenos);
                    viewModel.recarga();
                }
            }
            public bool MuestraMenos
            {
                get => _muestraMenos;
                set
                {
                    _muestraMenos = value;
                    _muestraMas = !_muestraMenos;
                    RaisePropertyChanged(() => MuestraMas);
                    RaisePropertyChanged(() => MuestraMenos);
                    viewModel.recarga();
                }
            }

            #region Bind Methods
            public ICommand MuestraMasCommand
            {
                get
                {
                    return new Command(async () =>
                    {
                        await MuestraMasM();
                    });
                }
            }

            /// <summary>
            /// Only sets the flag; the method has no await.
            /// </summary>
            async Task MuestraMasM()
            {
                MuestraMas = true;
            }


            public ICommand MuestraMenosCommand
            {
                get
                {
                    return new Command(async () =>
                    {
                        await MuestraMenosM();
                    });
                }
            }
            async Task MuestraMenosM()
            {
                MuestraMenos = true;
            }

            #endregion Bind Methods
        }


        #region Bind Methods
        public ICommand CargaTarjetasCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await CargaTarjetas();
                });
            }
        }

        /// <summary>
        /// An error reply shows its own description. An exception clears IsBusy, is passed to ac
        /// and shows a generic service-unavailable alert.
        /// </summary>
        async Task CargaTarjetas()
        {
            try
            {
                IsBusy = true;

                RemoteResponseDTO dto = await orquestadorService.TiposMembresia();

                IsBusy = false;

                if (dto.Error != null && dto.Error.No != ErrorCode.NO_ERROR)
                {
                    await dialogService.ShowAlertAsync(dto.Error.Description, "Atención", "OK");
                    return;
                }

                var orquestadorResponse = (OrquestadorResponse)dto.Datos;
                // mensaje holds a JSON array of Tarjeta objects.
                var tarjetas = JsonConvert.DeserializeObject<Tarjeta[]>(orquestadorResponse.mensaje);

                // The comparer returns 1 when y has the higher PRECIO, so higher prices sort
                // first. Prices 100, 300, 200 end up as 300, 200, 100. Array.Sort is not stable,
                // so cards with equal prices may swap places.
                Array.Sort(tarjetas, (x, y) =>
                {
                    var result = 0;

                    if(y.PRECIO > x.PRECIO)
                    {
                        result = 1;
                    }
                    else if(y.PRECIO < x.PRECIO)
                    {
                        result = -1;
                    }

                    return result;
                });

                List<ContenedorTarjetaMembresias> lista = new List<ContenedorTarjetaMembresias>();

                foreach (var tarjeta in tarjetas)
                {
                    lista.Add(new ContenedorTarjetaMembresias(tarjeta, this));
                }


                // The whole list is assigned at once, so Tarjetas raises one change notification
                // for the full set.
                Tarjetas = lista;

            }
            catch (Exception ex)
            {
                ac.RegistroAppCenter(ex);
                IsBusy = false;
                await dialogService.ShowAlertAsync("Servicio no disponible en este momento, inténtalo más tarde.", "Atención", "OK");
            }


        }

        #endregion Bind Methods

        /// <summary>
        /// Copies the current items into a new list and assigns it. The items are the same objects
        /// and only the list instance changes, which raises the Tarjetas notification. Does nothing
        /// while Tarjetas is null.
        /// </summary>
        public void recarga()
        {
            if (Tarjetas != null)
            {
                List<ContenedorTarjetaMembresias> laLista = new List<ContenedorTarjetaMembresias>();
                laLista.AddRange(Tarjetas);

                Tarjetas = laLista;
            }
        }

    }
}

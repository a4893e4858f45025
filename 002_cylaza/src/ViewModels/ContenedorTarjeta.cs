/*
 * Defines BeneficiarioSeguro, a record whose NombreCompleto joins its name parts, and
 * ContenedorTarjeta, a card wrapper shared by the purchase screen and the renewal screen. Each
 * constructor sets one owner: viewModel for purchase or viewModelRenovacion for renewal. The add
 * and remove commands forward the card to whichever owner is set. MuestraMas and MuestraMenos are
 * kept opposite, and their commands also switch the benefits row between auto and star height.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using LorvoNo.ViewModels.Base;
using cylaza.Model;

namespace cylaza.ViewModels
{
    public class BeneficiarioSeguro
    {
        public int idBeneficiarioSeguro { get; set; }
        public int idSocio { get; set; }
        public string nombre { get; set; }
        public string apellidoPaterno { get; set; }
        public string apellidoMaterno { get; set; }
        public string fechaNacimiento { get; set; }
        public int genero { get; set; }
        public int parentesco { get; set; }
        public string descparentesco { get; set; }

        public string NombreCompleto
        {
            get
            {
                // A null second surname becomes empty: nombre "A", apellidoPaterno "B" and no
                // apellidoMaterno give "A B".
                string materno = String.IsNullOrEmpty(this.apellidoMaterno) ? string.Empty : this.apellidoMaterno;
                // Trim strips the space left at the end when there is no second surname.
                return (this.nombre + " " + this.apellidoPaterno + " " + materno).Trim();
            }
        }

        public BeneficiarioSeguro() { }

    }
    public class ContenedorTarjeta: ViewModelBase
    {
        private bool _muestraMas=false;
        private bool _muestraMenos = false;
        private GridLength _beneficiosRowHeight;
        public Tarjeta Tarjeta { get; set; }
        /// <summary>
        /// The card's quantity, read through Cantidad, whose setter also refreshes CantidadStr.
        /// </summary>
        private int _cantidad { get; set; }
        public RegistroMembresiaViewModel viewModel { get; set; }
        public RegistroRenovacionViewModel viewModelRenovacion { get; set; }
        /// <summary>
        /// Tarjeta de la pantalla de compra (muestra el botón para agregarla al carro)
        /// </summary>
        public bool isRegistroMembresia => viewModel != null;
        
        /// <summary>
        /// Raises a change notification so the bound grid row resizes when the show commands switch
        /// the height.
        /// </summary>
        public GridLength BeneficiosRowHeight { get {
                return _beneficiosRowHeight;
            } set {
                 _beneficiosRowHeight = value;
                RaisePropertyChanged(() => BeneficiosRowHeight);
            } }

        public ContenedorTarjeta(Tarjeta Tarjeta, RegistroMembresiaViewModel viewModel)
        {
            this.Tarjeta = Tarjeta;
            this.viewModel = viewModel;
            // Setting MuestraMenos here runs the purchase view model's recarga while the card is
            // still being constructed.
            this.Cantidad = 0;
            this.BeneficiosRowHeight = new GridLength(1, GridUnitType.Auto);
            this.MuestraMenos = true;
        }
        public ContenedorTarjeta(Tarjeta Tarjeta, RegistroRenovacionViewModel viewModel)
        {
            this.Tarjeta = Tarjeta;
            this.viewModelRenovacion = viewModel;
            this.Cantidad = 0;
            // The renewal card starts with neither MuestraMas nor MuestraMenos set; their setters
            // reload only the purchase screen, as viewModel is null for renewal.
            this.BeneficiosRowHeight = new GridLength(1, GridUnitType.Auto);
        }

        public ICommand ComprarCommand => new Command(async () => await Comprar());

        private async Task Comprar()
        {
          // On the purchase screen, the card is added with no limit. On renewal, it is added only
          // while the renewal view model's Items equals the empty string; otherwise the user is
          // told that only one product can be chosen.
          if(viewModel!=null)
                await viewModel.AgregaTarjeta(this);
          else
			{
                if (viewModelRenovacion.Items.Equals("") )
                    await viewModelRenovacion.AgregaTarjeta(this);
                else
                    await dialogService.ShowAlertAsync("Para renovación solo puedes escoger un producto.", "Atención", "OK");
			}
               
        }

        public ICommand QuitarCommand => new Command(async () => await Quitar());

        /// <summary>
        /// Removal goes to the purchase view model when one is set, and otherwise to the renewal
        /// one.
        /// </summary>
        private async Task Quitar()
        {
            if (viewModel != null)
                await viewModel.QuitaTarjeta(this);
            else
                await viewModelRenovacion.QuitaTarjeta(this);
        }


        public int Cantidad
        {
            get
            {
                return _cantidad;
            }
            set
            {
                _cantidad = value;
                RaisePropertyChanged(() => Cantidad);
                // CantidadStr is derived from Cantidad, so its change is raised here as well.
                RaisePropertyChanged(() => CantidadStr);
            }
        }

        public string CantidadStr
        {
            get
            {
                // Quantities of 0 or 1 show nothing, and 3 shows " x 3".
                if (this.Cantidad <= 1)
                    return "";
                return " x " + this.Cantidad.ToString();
            }
        }

        public bool MuestraMas
        {
            get
            {
                return this._muestraMas;
            }
            set
            {
                this._muestraMas = value;
                // Setting either flag sets the other's backing field to the opposite value and
                // raises both, so the two never disagree.
                if (_muestraMas == true)
                    _muestraMenos = false;
                else
                    _muestraMenos = true;
                RaisePropertyChanged(() => MuestraMas);
                RaisePropertyChanged(() => MuestraMenos);
                // Reloads the purchase screen; a renewal card has none.
                viewModel?.recarga();
            }
        }
        public bool MuestraMenos
        {
            get
            {
                return this._muestraMenos;
            }
            set
            {
                this._muestraMenos = value;
                if (_muestraMenos == true)
                    _muestraMas = false;
                else
                    _muestraMas = true;
                RaisePropertyChanged(() => MuestraMas);
                RaisePropertyChanged(() => MuestraMenos);
                viewModel?.recarga();
            }
        }
        public ICommand MuestraMasCommand => new Command(async () => await MuestraMasM());
        private async Task MuestraMasM()
        {
            // Auto sizes the benefits row to its content, while the Star used by MuestraMenosM
            // makes the row take a share of the remaining grid space.
            this.BeneficiosRowHeight = new GridLength(1, GridUnitType.Auto);
            MuestraMas = true;
        }

        public ICommand MuestraMenosCommand => new Command(async () => await MuestraMenosM());
        private async Task MuestraMenosM()
        {
            this.BeneficiosRowHeight = new GridLength(1, GridUnitType.Star);
            MuestraMenos = true;
        }


    }
}

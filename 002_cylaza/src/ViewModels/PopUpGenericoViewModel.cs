/*
 * Feeds a generic popup screen from a ContenidoPopUp passed as navigation data. InitializeAsync
 * copies that object's title, subtitle, message, button texts and flags into bindable properties.
 * It also works out which optional parts are visible and picks an icon from the application
 * resources by icon type. Every setter raises PropertyChanged, so the bound view refreshes as soon
 * as InitializeAsync assigns it. The Avanzar command, bound to the popup buttons, only closes the
 * modal through the navigation service, so InitializeAsync must run before the view is shown or
 * every field stays at its default.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

using LorvoNo.ViewModels.Base;

using cylaza.Model;

namespace cylaza.ViewModels
{
  public class PopUpGenericoViewModel : ViewModelBase
  {
        private bool _isSuccess;
        private string _messagge;
        private string _titlePopUp;
        private string _subTitlePopUp;
        private string _txtButtonSuccess;
        private string _txtButtonCancel;
        /// <summary>
        /// Destination taken from the popup content's RutaFinal in InitializeAsync; when it has
        /// text, the close icon is hidden.
        /// </summary>
        public string ruta;
        public string destino;
        public string _messagin;
        private bool _hasMessagge;
        private bool _hasMessaggeTelephone;
        /// <summary>
        /// Popup content received in InitializeAsync and kept for the life of the view model.
        /// </summary>
        ContenidoPopUp pop;

        private bool _isVisibleButtonCancel;
        private bool _isVisibleSubtitle;
        private bool _isVisibleIconClosePopUp;
        private FileImageSource _popUpIcon;

        /*******************************************
         * 
         * Inicializa los actions posibles a ejecutar
         * 
         *******************************************/
        public Dictionary<string, Type> actionsViewModel = new Dictionary<string, Type>();


        public PopUpGenericoViewModel()
    {
    }

    public bool isSuccess
    {
      set {
            _isSuccess = value;
            RaisePropertyChanged(() => isSuccess);
      }
      get {
            return _isSuccess;
        }
    }

    public bool hasMessagge
    {
      set {
            _hasMessagge = value;
            RaisePropertyChanged(() => hasMessagge);
      }
      get {
            return _hasMessagge;
        }
    }

        public bool hasMessaggeTelephone
        {
            set
            {
                _hasMessaggeTelephone = value;
                RaisePropertyChanged(() => hasMessaggeTelephone);
            }
            get
            {
                return _hasMessaggeTelephone;
            }
        }


        public string Messagge
    {
      set {
            _messagge = value;
            RaisePropertyChanged(() => Messagge);
      }
      get {
            return _messagge;
        }
    }

        public FileImageSource PopUpIcon
        {
            set
            {
                _popUpIcon = value;
                RaisePropertyChanged(() => PopUpIcon);
            }
            get
            {
                return _popUpIcon;
            }
        }

        public string TitlePopUp
        {
            set
            {
                _titlePopUp = value;
                RaisePropertyChanged(() => TitlePopUp);
            }
            get
            {
                return _titlePopUp;
            }
        }

        public string SubTitlePopUp
        {
            set
            {
                _subTitlePopUp = value;
                RaisePropertyChanged(() => SubTitlePopUp);
            }
            get
            {
                return _subTitlePopUp;
            }
        }

        public string TxtButtonSuccess
        {
            set
            {
                _txtButtonSuccess = value;
                RaisePropertyChanged(() => TxtButtonSuccess);
            }
            get
            {
                return _txtButtonSuccess;
            }
        }

        public string TxtButtonCancel
        {
            set
            {
                _txtButtonCancel = value;
                RaisePropertyChanged(() => TxtButtonCancel);
            }
            get
            {
                return _txtButtonCancel;
            }
        }

        public bool IsVisibleButtonCancel
        {
            set
            {
                _isVisibleButtonCancel = value;
                RaisePropertyChanged(() => IsVisibleButtonCancel);
            }
            get
            {
                return _isVisibleButtonCancel;
            }
        }

        public bool IsVisibleSubtitle
        {
            set
            {
                _isVisibleSubtitle = value;
                RaisePropertyChanged(() => IsVisibleSubtitle);
            }
            get
            {
                return _isVisibleSubtitle;
            }
        }

        public bool IsVisibleIconClosePopUp
        {
            set
            {
                _isVisibleIconClosePopUp = value;
                RaisePropertyChanged(() => IsVisibleIconClosePopUp);
            }
            get
            {
                return _isVisibleIconClosePopUp;
            }
        }

        /********************************
         * 
         * Metodo para inicializar de manera
         * Async la pantalla de visualización
         * de información
         * 
         ********************************/
        public override async Task InitializeAsync(object navigationData)
        {
          // The navigation data is expected to be a ContenidoPopUp; every line below reads from
          // it.
          pop = navigationData as ContenidoPopUp;

          isSuccess = pop.isSuccess;
          ruta = pop.RutaFinal;

          // hasMessagge lets the view hide the message area: a null or "" message gives false.
          hasMessagge = !string.IsNullOrEmpty(pop.Messagge);
          Messagge = pop.Messagge;

          TitlePopUp = pop.Title;
          SubTitlePopUp = pop.SubTitle;
          // The subtitle row shows only when the subtitle has text; null or "" hides it.
          IsVisibleSubtitle = (!string.IsNullOrEmpty(SubTitlePopUp) && SubTitlePopUp != "");
          IsVisibleButtonCancel = pop.IsVisibleButtonCancel;

          TxtButtonSuccess = pop.BtnSuccessText;
          TxtButtonCancel = pop.BtnCancelText;

          // The close icon appears only when there is no route: ruta null or "" gives true, ruta
          // "x" gives false.
          IsVisibleIconClosePopUp = !(!string.IsNullOrEmpty(ruta) && ruta != "");

          string iconResourceString;
          // Maps the icon type to a resource key; any value not listed falls back to
          // IconoInformation.
          switch (pop.PopUpIcon)
          {
            case ContenidoPopUp.IconType.QUESTION:
              iconResourceString = "IconoQuestion";
              break;
            case ContenidoPopUp.IconType.INFO:
              iconResourceString = "IconoInfo";
              break;
            case ContenidoPopUp.IconType.ERROR:
              iconResourceString = "IconoError";
              break;
            case ContenidoPopUp.IconType.SUCCESS:
              iconResourceString = "IconoSuccess";
              break;
            default:
              iconResourceString = "IconoInformation";
              break;
          }

          // The resource is stored as an OnPlatform value, and assigning it to the FileImageSource
          // property uses OnPlatform's implicit conversion to pick the current platform's image; a
          // resource of another type makes the cast throw.
          PopUpIcon = (OnPlatform<FileImageSource>)Application.Current.Resources[iconResourceString];
        }


    public ICommand Avanzar
    {
      get
      {
        // A new Command is built on every get; its string parameter comes from the button's
        // CommandParameter and is handed to Validar.
        return new Command<string>(async (opc) => {
          await this.Validar(opc);
        } );
      }
    }

    public async Task Validar(string opc)
    {
      // Whichever button was pressed, the popup closes by popping the modal page; nothing is
      // handed back to the page underneath.
      await this.navigationService.PopModal();
    }

  }
}

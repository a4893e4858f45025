/*
 * Holds one Notificacion for a detail screen: InitializeAsync casts the navigation data with as,
 * so a Notificacion is published through the property and any other value sets it to null.
 */
using System.Threading.Tasks;
using LorvoNo.ViewModels.Base;
using cylaza.Model;

namespace cylaza.ViewModels
{
    public class DetalleNotificacionViewModel : ViewModelBase
    {
        Notificacion _notificacion;
        public DetalleNotificacionViewModel()
        {
        }

        public Notificacion Notificacion
        {
            get => _notificacion;
            set
            {
                _notificacion = value;
                RaisePropertyChanged(() => Notificacion);
            }
        }

        public override async Task InitializeAsync(object navigationData)
        {
            Notificacion = navigationData as Notificacion;
        }
    }
}

using LorvoNo.ViewModels.Base;

namespace cylaza.ViewModels
{
    /// <summary>
    /// Warranty screen with no state or commands of its own.
    /// </summary>
    public class GarantiaViewModel : ViewModelBase
    {
        public GarantiaViewModel()
        {
        }
    }
}

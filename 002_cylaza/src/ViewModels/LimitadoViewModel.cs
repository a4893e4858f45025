/*
 * View model with no state or commands beyond ViewModelBase.
 */
using LorvoNo.ViewModels.Base;

namespace cylaza.ViewModels
{
    public class LimitadoViewModel : ViewModelBase
    {
        public LimitadoViewModel()
        {
        }
    }
}

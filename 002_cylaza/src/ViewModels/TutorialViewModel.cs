/*
 * Holds one flag, MuestraVideo, which starts false and is turned on by VideoCommand so the view
 * can show the video. Nothing in this class sets it back to false.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using cylaza.Views;
using LorvoNo.ViewModels.Base;

namespace cylaza.ViewModels
{
    public class TutorialViewModel : ViewModelBase
    {
        private bool _muestraVideo;

        public TutorialViewModel()
        {
            MuestraVideo = false;
        }

        public bool MuestraVideo
        {
            get
            {
                return _muestraVideo;
            }
            set
            {
                _muestraVideo = value;
                RaisePropertyChanged(() => MuestraVideo);
            }
        }

        public ICommand VideoCommand => new Command(async () => await Video());

        private async Task Video()
        {
            // Contains no await, so the task completes as soon as the flag is set.
            MuestraVideo = true;
        }
    }
}

using LorvoNo;
using cylaza.Resources;
using Xamarin.Forms;

namespace cylaza.Views
{
    public partial class TutorialPage : CustomNavBar
    {
        /// <summary>
        /// Sets no BindingContext, which the MuestraVideo and VideoCommand bindings need.
        /// </summary>
        public TutorialPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

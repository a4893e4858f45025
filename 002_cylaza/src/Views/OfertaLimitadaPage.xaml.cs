/*
 * Xamarin.Forms page, based on CustomNavBar, that loads its XAML layout and then sets IsRoot to
 * true.
 */
using LorvoNo.Behaviors;
using LorvoNo.Services;
using LorvoNo.ViewModels;
using LorvoNo.Widgets;
using Xamarin.Forms;

namespace cylaza.Views
{
    public partial class OfertaLimitadaPage : CustomNavBar
    {
        public OfertaLimitadaPage()
        {
            InitializeComponent();
            this.IsRoot = true;
        }
    }
}

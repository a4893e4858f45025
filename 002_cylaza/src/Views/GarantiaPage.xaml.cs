/*
 * Page built on CustomNavBar that loads its XAML layout, then sets IsRoot to true.
 */
using Acr.UserDialogs;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    public partial class GarantiaPage : CustomNavBar
    {
        public GarantiaPage()
        {
            InitializeComponent();
            IsRoot = true;
        }
    }
}

/*
 * Code-behind for a CustomNavBar-derived page that builds its XAML layout and marks itself as root
 * when constructed.
 */
namespace cylaza.Views
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    public partial class RegistroRenovacionPage : CustomNavBar
    {
        public RegistroRenovacionPage()
        {
            // Builds the controls declared in the page's XAML, so it must run before any code
            // touches them.
            this.InitializeComponent();
            this.IsRoot = true;
        }
    }
}

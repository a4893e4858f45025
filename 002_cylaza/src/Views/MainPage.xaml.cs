/*
 * Master-detail page that broadcasts a HidePicker message each time its master pane opens or
 * closes.
 */
using Xamarin.Forms;

namespace cylaza.Views
{
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            InitializeComponent();            
            this.IsPresentedChanged += MainPage_IsPresentedChanged;
        }

        void MainPage_IsPresentedChanged(object sender, System.EventArgs e)
        {
            // Subscribers receive this only if they register with sender type string and the
            // message name HidePicker.
            MessagingCenter.Send<string>("MainPage", "HidePicker");
        }
    }
}

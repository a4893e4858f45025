using System;
using LorvoNo.Utils;
using Openpay.CardValidation.Core.Constants;
using Openpay.CardValidation.Core.Service;
using Plugin.Media;
using Plugin.Media.Abstractions;
using cylaza.Helpers;
using Xamarin.Forms;

namespace cylaza.Views
{
    public partial class PagarRenovacionPage : CustomNavBar
    {
        public PagarRenovacionPage()
        {
            InitializeComponent();
            // Any sender that publishes "HideNavigationBackButton" with a string sender and a bool
            // toggles this page's back button. The subscription is made per instance and is never
            // removed here.
            Xamarin.Forms.MessagingCenter.Subscribe<String, bool>(this, "HideNavigationBackButton", async (sender, isBusy) =>
          {
              if (isBusy)
              {
                  Xamarin.Forms.NavigationPage.SetHasBackButton(this, false);
              }
              else
              {
                  Xamarin.Forms.NavigationPage.SetHasBackButton(this, true);

              }
          });

        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back press, so the page can only be left
            // another way.
            return true;
        }

    }
}

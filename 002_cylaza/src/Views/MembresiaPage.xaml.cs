/*
 * Page whose discount layout changes size with screen orientation, and whose date container fades
 * in or out as cards leave the carousel.
 */
using PanCardView;
using PanCardView.EventArgs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MembresiaPage : CustomNavBar
	{
		public MembresiaPage()
		{
			InitializeComponent();

            IsRoot = true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Only a strictly wider-than-tall size counts as landscape, so a square size takes the
            // portrait branch with a height of .5 instead of 1.
            if (width > height)
            {
                AbsoluteLayout.SetLayoutBounds(LayoutDescuentos, new Rectangle(0, 0, 1, 1));
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(LayoutDescuentos, new Rectangle(0, 0, 1, .5));
            }
        }

        async void Carousel_ItemDisappearing(CardsView view, ItemDisappearingEventArgs args)
        {
            // Index is the card that is leaving: leaving card 0 fades the date out over 300 ms,
            // and leaving any other card fades it back in.
            if (args.Index == 0)
            {
                await fechaContainer.FadeTo(0, 300, null);
            }
            else
            {
                await fechaContainer.FadeTo(1, 300, null);
            }
        }
    }
}

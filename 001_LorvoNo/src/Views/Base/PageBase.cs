/*
 * Holds flags that NavigationService.PresentPage reads to choose how the page is shown, plus an
 * optional navigation bar color.
 */
using Xamarin.Forms;

namespace LorvoNo.Views.Base
{
    public abstract class PageBase : ContentPage
    {
        public bool IsRoot { get; set; }
        public bool IsModal { get; set; }
        public bool IsMain { get; set; }

        public bool IsMainNoNav { get; set; }

        public Color? BarBackgroundColor { get; set; }
    }
}

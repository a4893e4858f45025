using Xamarin.Forms;

namespace LorvoNo.Views
{
    /// <summary>
    /// Title bar content set by NavigationService on iOS: the page's Title in AppBarTextColor.
    /// </summary>
    public class TitleView : ContentView
    {
        private readonly Label titulo;

        public TitleView()
        {
            titulo = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
            titulo.SetDynamicResource(Label.TextColorProperty, "AppBarTextColor");
            Content = titulo;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent is Page page)
                titulo.SetBinding(Label.TextProperty, new Binding(nameof(Page.Title), source: page));
        }
    }
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorvoNo.Views;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChequeraPage : CustomNavBar
    {
        public ChequeraPage ()
		{
			InitializeComponent ();

            // The CustomNavBar base is assumed to read appName for its bar title; it is set after
            // InitializeComponent so the XAML can't overwrite it.
            appName = "CHEQUERA";

            NavigationPage.SetBackButtonTitle(this, "Atrás");
        }

        /// <summary>
        /// Looks in the page's own dictionary first, then falls back to the application's; the
        /// fallback indexer throws KeyNotFoundException for a missing key, so every key used here
        /// must exist in one of the two.
        /// </summary>
        private object Recurso(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The caller sets any margin afterwards, since this helper leaves it at the default.
        /// </summary>
        private Label CrearEtiquetaNegra(string fontKey, double fontSize, string path)
        {
            var etiqueta = new Label
            {
                FontFamily = (string)Recurso(fontKey),
                FontSize = fontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)Recurso("NegroBase")
            };
            etiqueta.SetBinding(Label.TextProperty, path);
            return etiqueta;
        }

        private StackLayout CrearBotonMuestraMas(string iconKey, bool inverso)
        {
            var boton = new StackLayout
            {
                Margin = new Thickness(30, 10, 10, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            // The inverted binding depends on an "inverter" converter resource; if it can't be
            // found, the cast yields null and the button simply follows MuestraMas unconverted,
            // showing alongside its twin.
            if (inverso)
                boton.SetBinding(VisualElement.IsVisibleProperty, new Binding("MuestraMas", converter: (IValueConverter)Recurso("inverter")));
            else
                boton.SetBinding(VisualElement.IsVisibleProperty, "MuestraMas");

            var tap = new TapGestureRecognizer();
            // The command is bound, not set, so it resolves against the coupon item's binding
            // context; tapping anywhere in the row, icon or text, toggles.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "MuestraMasCommand");
            boton.GestureRecognizers.Add(tap);

            boton.Children.Add(new Image
            {
                HeightRequest = 30,
                Source = (ImageSource)Recurso(iconKey)
            });
            boton.Children.Add(new Label
            {
                FontFamily = (string)Recurso("NormalFont"),
                Text = "Descripción y condiciones",
                TextColor = (Color)Recurso("NegroBase"),
                VerticalTextAlignment = TextAlignment.Center
            });
            return boton;
        }

        private BoxView CrearLinea(LayoutOptions vertical)
        {
            return new BoxView
            {
                BackgroundColor = (Color)Recurso("AppOrangeColor"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = vertical
            };
        }

        /// <summary>
        /// The factory runs once for each item view created, so every coupon gets its own controls
        /// and gesture recognizers; bindings resolve against the item, which must expose Cupon,
        /// MuestraMas, MuestraMasCommand and GuardaCuponCommand.
        /// </summary>
        private DataTemplate CrearPlantillaCupon()
        {
            return new DataTemplate(() =>
            {
                var raiz = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var imagen = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Width isn't known until layout, so the binding re-applies whenever Width
                // changes; "*0.44" makes the picture 44% of the width tall, e.g. 360 wide gives
                // about 158 high.
                imagen.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", BindingMode.OneWay, (IValueConverter)Recurso("ArithmeticConverterKey"), "*0.44"));
                imagen.SetBinding(Image.SourceProperty, "Cupon.URL");
                raiz.Children.Add(imagen);

                var encabezado = new StackLayout();
                // Orange rules placed before and after the name frame it from above and below.
                encabezado.Children.Add(CrearLinea(LayoutOptions.Start));
                var nombre = new Label
                {
                    Margin = new Thickness(0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)Recurso("SubtitleStyle"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                nombre.SetBinding(Label.TextProperty, "Cupon.nom2");
                encabezado.Children.Add(nombre);
                encabezado.Children.Add(CrearLinea(LayoutOptions.End));
                raiz.Children.Add(encabezado);

                var oferta = new Grid
                {
                    Margin = new Thickness(0, 10, 0, 10),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // A minimum rather than a fixed height, so a long discount text can still grow the
                // row; "*0.22" gives 79 at a width of 360.
                oferta.SetBinding(VisualElement.MinimumHeightRequestProperty, new Binding("Width", BindingMode.OneWay, (IValueConverter)Recurso("ArithmeticConverterKey"), "*0.22"));
                // Star weights 40 and 60 split the row 40/60 between icon and discount whatever
                // the absolute width.
                oferta.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                oferta.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
                var icono = new Image
                {
                    HeightRequest = 60,
                    HorizontalOptions = LayoutOptions.Center
                };
                icono.SetBinding(Image.SourceProperty, "Cupon.Icono");
                Grid.SetColumn(icono, 0);
                oferta.Children.Add(icono);
                var descuento = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)Recurso("OfferStyle"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                descuento.SetBinding(Label.TextProperty, "Cupon.descuento");
                Grid.SetColumn(descuento, 1);
                oferta.Children.Add(descuento);
                raiz.Children.Add(oferta);

                var descripcion = new Label
                {
                    Margin = new Thickness(0, 10, 0, 10),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)Recurso("SubtitleStyle"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                descripcion.SetBinding(Label.TextProperty, "Cupon.Descripcion");
                raiz.Children.Add(descripcion);

                var disponible = new Label
                {
                    Margin = new Thickness(0, 5, 0, 5),
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)Recurso("LabelOrangeBaseStyle")
                };
                disponible.SetBinding(Label.TextProperty, "Cupon.Disponible");
                raiz.Children.Add(disponible);

                var fecha = CrearEtiquetaNegra("NormalFont", 16, "Cupon.Fecha");
                fecha.Margin = new Thickness(20, 0, 20, 10);
                raiz.Children.Add(fecha);

                // Both buttons are always added and bound to MuestraMas in opposite senses, so
                // exactly one shows: the "more" icon while collapsed, the "less" icon while
                // expanded.
                raiz.Children.Add(CrearBotonMuestraMas("IconMasCupon", true));
                raiz.Children.Add(CrearBotonMuestraMas("IconMenosCupon", false));

                var condiciones = new StackLayout
                {
                    Margin = new Thickness(20),
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Binds to the same MuestraMas as the "less" button, so the terms appear together
                // with the collapse button and hide with the expand one.
                condiciones.SetBinding(VisualElement.IsVisibleProperty, "MuestraMas");
                condiciones.Children.Add(CrearEtiquetaNegra("BoldFont", 14, "Cupon.Restricciones"));
                condiciones.Children.Add(new BoxView
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                });
                condiciones.Children.Add(CrearEtiquetaNegra("BoldFont", 14, "Cupon.Observaciones"));
                raiz.Children.Add(condiciones);

                // A fixed 20-unit transparent spacer between the terms and the save control.
                raiz.Children.Add(new BoxView
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                });

                var guardar = new StackLayout
                {
                    Padding = new Thickness(20),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                var iconoGuarda = new Image
                {
                    HeightRequest = 50,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = (ImageSource)Recurso("IconoGuarda")
                };
                var tapGuarda = new TapGestureRecognizer();
                tapGuarda.SetBinding(TapGestureRecognizer.CommandProperty, "GuardaCuponCommand");
                // Only the icon receives the tap; the "Guardar cupón" caption beneath it isn't
                // tappable.
                iconoGuarda.GestureRecognizers.Add(tapGuarda);
                guardar.Children.Add(iconoGuarda);
                guardar.Children.Add(new Label
                {
                    FontFamily = (string)Recurso("NormalFont"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "Guardar cupón",
                    TextColor = (Color)Recurso("NegroBase")
                });
                raiz.Children.Add(guardar);

                return raiz;
            });
        }
	}
}

/*
 * Builds the coupon page entirely in code: a state picker, a list of coupon cards or an
 * empty-message panel, a settings popup with two options, and a busy overlay. Every control binds
 * by property name to whatever BindingContext the page is given. InitializeComponent creates the
 * tree, and CrearPlantillaCupon supplies each card through small helpers that fetch styles with
 * Recurso. An Appearing behavior runs CargaCatalogosCommand. The second constructor also wires a
 * navigation handler and maps the picker index to a short code, while one shared handler keeps the
 * two option checkboxes mutually exclusive.
 */
using System;

namespace cylaza.Views
{
    using LorvoNo.Commons;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using cylaza.Handlers;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChequeraPage : CustomNavBar
    {
        /// <summary>
        /// Short code chosen from the picker index by the handler in the second constructor. It
        /// stays null until a selection is made through that handler.
        /// </summary>
        private string RedState;
        private Picker PickerEstados;
        private CollectionView listView;
        private CheckBox check1;
        private CheckBox check2;

        /// <summary>
        /// Builds the view, then sets the inherited appName and the back-button title that pages
        /// pushed above this one will show.
        /// </summary>
        public ChequeraPage ()
		{
			InitializeComponent ();

            appName = "CHEQUERA";

            NavigationPage.SetBackButtonTitle(this, "Atrás");
        }

        /// <summary>
        /// Builds the same view but leaves appName and the back title unset. It adds an Appearing
        /// handler and the picker handler instead.
        /// </summary>
        public ChequeraPage(LorvoNo.Behaviors.EventToCommandBehavior navigateBehavior)
        {
            // Must run before the handler below is attached, because PickerEstados is created
            // inside InitializeComponent and is null until then.
            InitializeComponent();

            // Attaches whatever handler EventNavigateBehavior builds from the passed behavior. It
            // runs on every Appearing, alongside the CargaCatalogosCommand behavior added in
            // InitializeComponent.
            Appearing += EventNavigateBehavior.ExecuteNavigateBehavior(navigateBehavior);

            PickerEstados.SelectedIndexChanged += (sender, e) =>
            {
                var picker = (Picker)sender;
                var index = picker.SelectedIndex;
                // Index order must match the order of the bound Estados list: index 0 gives "AGS",
                // 10 gives "MEX" and 31 gives "ZAC". If either side is reordered, items are paired
                // with the wrong code without any error.
                switch (index)
                {
                    case 0:
                        RedState = "AGS";
                        break;
                    case 1:
                        RedState = "BC";
                        break;
                    case 2:
                        RedState = "BCS";
                        break;
                    case 3:
                        RedState = "CAMP";
                        break;
                    case 4:
                        RedState = "CHIS";
                        break;
                    case 5:
                        RedState = "CHIH";
                        break;
                    case 6:
                        RedState = "CDMX";
                        break;
                    case 7:
                        RedState = "COAH";
                        break;
                    case 8:
                        RedState = "COL";
                        break;
                    case 9:
                        RedState = "DGO";
                        break;
                    case 10:
                        RedState = "MEX";
                        break;
                    case 11:
                        RedState = "GTO";
                        break;
                    case 12:
                        RedState = "GRO";
                        break;
                    case 13:
                        RedState = "HGO";
                        break;
                    case 14:
                        RedState = "JAL";
                        break;
                    case 15:
                        RedState = "MICH";
                        break;
                    case 16:
                        RedState = "MOR";
                        break;
                    case 17:
                        RedState = "NAY";
                        break;
                    case 18:
                        RedState = "NL";
                        break;
                    case 19:
                        RedState = "OAX";
                        break;
                    case 20:
                        RedState = "PUE";
                        break;
                    case 21:
                        RedState = "QRO";
                        break;
                    case 22:
                        RedState = "QROO";
                        break;
                    case 23:
                        RedState = "SLP";
                        break;
                    case 24:
                        RedState = "SIN";
                        break;
                    case 25:
                        RedState = "SON";
                        break;
                    case 26:
                        RedState = "TAB";
                        break;
                    case 27:
                        RedState = "TAMPS";
                        break;
                    case 28:
                        RedState = "TLAX";
                        break;
                    case 29:
                        RedState = "VER";
                        break;
                    case 30:
                        RedState = "YUC";
                        break;
                    case 31:
                        RedState = "ZAC";
                        break;
                    // Any index outside 0 to 31, including -1 when the selection is cleared,
                    // leaves the previous code in place.
                    default:
                        break;
                }
            };
        }

        /// <summary>
        /// Reads only the application-wide dictionary, whose indexer throws for a missing key.
        /// Page-level entries such as "inverter" therefore cannot be fetched through it.
        /// </summary>
        private static object AppResource(string key)
        {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The root grid has no rows or columns, so the main layout, the settings panel and the
        /// spinner share one cell and later children paint over earlier ones. The panel floats at
        /// the top right over the list, and the spinner covers everything while IsBusy holds. The
        /// list binds TieneCupones and the empty message binds its negation, so only one shows.
        /// "inverter" is registered first so the empty-panel binding and the card template can find
        /// it. The keyless CheckBox style colours every checkbox on the page, and each checkbox
        /// ClassId matches its tap parameter "1" or "2".
        /// </summary>
        private void InitializeComponent()
        {
            var inverter = new LorvoNo.Converters.NegateBooleanConverter();
            Resources.Add("inverter", inverter);

            Title = "CHEQUERA Y DESTACADOS";

            // Title bar
            var titleGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)AppResource("TituloGrandeAzulStyle"),
                Text = "CHEQUERA Y DESTACADOS",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(titleLabel, 0);
            titleGrid.Children.Add(titleLabel);

            var configButton = new ImageButton
            {
                Margin = new Thickness(0, 0, 10, 0),
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                Source = (ImageSource)AppResource("IconConfig")
            };
            Grid.SetColumn(configButton, 2);
            configButton.SetBinding(ImageButton.CommandProperty, "MuestraVentanaTipoCommand");
            titleGrid.Children.Add(configButton);

            NavigationPage.SetTitleView(this, titleGrid);

            // Check box colour
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter { Property = CheckBox.ColorProperty, Value = AppResource("AppOrangeColor") });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normalState);
            var stateGroups = new VisualStateGroupList();
            stateGroups.Add(commonStates);
            var checkBoxStyle = new Style(typeof(CheckBox));
            checkBoxStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = stateGroups });
            Resources.Add(checkBoxStyle);

            var appearingBehavior = new LorvoNo.Behaviors.EventToCommandBehavior();
            appearingBehavior.SetBinding(LorvoNo.Behaviors.EventToCommandBehavior.CommandProperty, "CargaCatalogosCommand");
            appearingBehavior.SetValue(LorvoNo.Behaviors.EventToCommandBehavior.EventNameProperty, "Appearing");
            Behaviors.Add(appearingBehavior);

            // Page content
            var rootGrid = new Grid
            {
                BackgroundColor = (Color)AppResource("AppBarBackgroundColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var mainLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            var cuponsLayout = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var stateGrid = new Grid
            {
                Margin = new Thickness(4),
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.White
            };

            PickerEstados = new Picker
            {
                Title = "Estado",
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemDisplayBinding = new Binding("ESTADO"),
                TextColor = (Color)AppResource("NegroBase"),
                TitleColor = (Color)AppResource("NegroBase"),
                StyleId = "PickerEstados"
            };
            Grid.SetRow(PickerEstados, 0);
            Grid.SetColumn(PickerEstados, 0);
            PickerEstados.SetBinding(Picker.ItemsSourceProperty, "Estados");
            PickerEstados.SetBinding(Picker.SelectedItemProperty, "Estado");
            stateGrid.Children.Add(PickerEstados);

            var arrowImage = new Image
            {
                Margin = new Thickness(0, 0, 10, 0),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                Source = (ImageSource)AppResource("FlechaNaranja"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(arrowImage, 0);
            Grid.SetColumn(arrowImage, 0);
            stateGrid.Children.Add(arrowImage);

            cuponsLayout.Children.Add(stateGrid);

            listView = new CollectionView
            {
                Margin = new Thickness(0),
                BackgroundColor = (Color)AppResource("AppBarBackgroundColor"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                StyleId = "listView"
            };
            listView.SetBinding(VisualElement.IsVisibleProperty, "TieneCupones");
            listView.SetBinding(ItemsView.ItemsSourceProperty, "Cupones");
            listView.ItemTemplate = CrearPlantillaCupon();
            cuponsLayout.Children.Add(listView);

            var emptyLayout = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("TieneCupones", converter: inverter));

            var emptyContent = new StackLayout
            {
                BackgroundColor = (Color)AppResource("AppBarBackgroundColor"),
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var emptyTitle = new Label
            {
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 34,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)AppResource("SubtitleStyle"),
                Text = "No hay cupones",
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(emptyTitle, 0);
            Grid.SetColumn(emptyTitle, 0);
            emptyContent.Children.Add(emptyTitle);

            var emptyDescription = new Label
            {
                Margin = new Thickness(15),
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)AppResource("LabelStyle")
            };
            emptyDescription.SetBinding(Label.TextProperty, "DescriptionListCoupons");
            emptyContent.Children.Add(emptyDescription);

            emptyLayout.Children.Add(emptyContent);
            cuponsLayout.Children.Add(emptyLayout);
            mainLayout.Children.Add(cuponsLayout);
            rootGrid.Children.Add(mainLayout);

            // Network type settings panel
            var settingsPanel = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            settingsPanel.SetBinding(VisualElement.IsVisibleProperty, "MuestraTipo");

            var settingsPadding = new StackLayout
            {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Vertical
            };

            var settingsFrame = new Frame
            {
                Padding = new Thickness(5),
                BackgroundColor = (Color)AppResource("AppBarBackgroundColor"),
                CornerRadius = 10
            };

            var settingsContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            settingsContent.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)AppResource("LabelBoldStyle"),
                Text = "Configuración"
            });

            var optionsLayout = new StackLayout
            {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            optionsLayout.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)AppResource("LabelStyle"),
                Text = "Mostrar red de:"
            });

            var optionMargin = Device.RuntimePlatform == Device.iOS ? new Thickness(-10, 0, 0, 0) : new Thickness(0);

            var saludOption = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            var saludTap = new TapGestureRecognizer { CommandParameter = "1" };
            saludTap.SetBinding(TapGestureRecognizer.CommandProperty, "MuestraTipoBusquedaCommand");
            saludOption.GestureRecognizers.Add(saludTap);

            check1 = new CheckBox { StyleId = "check1", ClassId = "1" };
            check1.CheckedChanged += CheckBox_CheckedChanged;
            check1.SetBinding(CheckBox.IsCheckedProperty, "TipoSalud");
            saludOption.Children.Add(check1);

            saludOption.Children.Add(new Label
            {
                Margin = optionMargin,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)AppResource("LabelStyle"),
                Text = "Salud",
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            optionsLayout.Children.Add(saludOption);

            var tdcOption = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            var tdcTap = new TapGestureRecognizer { CommandParameter = "2" };
            tdcTap.SetBinding(TapGestureRecognizer.CommandProperty, "MuestraTipoBusquedaCommand");
            tdcOption.GestureRecognizers.Add(tdcTap);

            check2 = new CheckBox { StyleId = "check2", ClassId = "2" };
            check2.CheckedChanged += CheckBox_CheckedChanged;
            check2.SetBinding(CheckBox.IsCheckedProperty, "TipoTDC");
            tdcOption.Children.Add(check2);

            tdcOption.Children.Add(new Label
            {
                Margin = optionMargin,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)AppResource("LabelStyle"),
                Text = "Descuentos TDConsentido",
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            optionsLayout.Children.Add(tdcOption);

            settingsContent.Children.Add(optionsLayout);
            settingsFrame.Content = settingsContent;
            settingsPadding.Children.Add(settingsFrame);
            settingsPanel.Children.Add(settingsPadding);
            rootGrid.Children.Add(settingsPanel);

            // Busy indicator
            var spinner = new LorvoNo.Views.SpinnerView
            {
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = (Color)AppResource("SpinnerBackground"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(spinner, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(spinner, AbsoluteLayoutFlags.All);
            spinner.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            rootGrid.Children.Add(spinner);

            Content = rootGrid;
        }

        /// <summary>
        /// Keeps at most one of the two options checked. Checking one clears the other, while
        /// clearing one does nothing, so both may end up unchecked. Setting the other box to false
        /// raises this handler again with e.Value false, which matches neither branch, so it does
        /// not loop.
        /// </summary>
        private async void CheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            var checkbox = (CheckBox)sender;
            if (checkbox.ClassId == "1" && e.Value)
                check2.IsChecked = false;
            if (checkbox.ClassId == "2" && e.Value)
                check1.IsChecked = false;
        }

        /// <summary>
        /// Looks in the page's own Resources first and falls back to the application dictionary,
        /// which throws if the key is absent there too. This is how the template reaches
        /// "inverter", which exists only at page level.
        /// </summary>
        private object Recurso(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The text binds to path on the current BindingContext, which inside the card template is
        /// the list item, so callers pass paths starting with "Cupon.". The fontKey resource must
        /// hold a string, or the cast throws.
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

        /// <summary>
        /// Builds one of a pair of "Descripción y condiciones" toggles. Both bind the same
        /// MuestraMas flag, and inverso selects the negated form. With MuestraMas false only the
        /// inverso button shows, and with it true only the other. A tap on either runs the item's
        /// MuestraMasCommand.
        /// </summary>
        private StackLayout CrearBotonMuestraMas(string iconKey, bool inverso)
        {
            var boton = new StackLayout
            {
                Margin = new Thickness(30, 10, 10, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            if (inverso)
                boton.SetBinding(VisualElement.IsVisibleProperty, new Binding("MuestraMas", converter: (IValueConverter)Recurso("inverter")));
            else
                boton.SetBinding(VisualElement.IsVisibleProperty, "MuestraMas");

            var tap = new TapGestureRecognizer();
            // The command path resolves against the list item, so each card toggles its own flag
            // rather than a page-wide one.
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

        /// <summary>
        /// Thin orange rule. Callers pass Start or End to place it above or below the coupon name.
        /// </summary>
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
        /// The factory runs once for each card the CollectionView builds, so every card gets fresh
        /// controls with bindings to its own item.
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
                // Height is the item's Width run through the converter stored under
                // ArithmeticConverterKey with the parameter "*0.44".
                imagen.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", BindingMode.OneWay, (IValueConverter)Recurso("ArithmeticConverterKey"), "*0.44"));
                imagen.SetBinding(Image.SourceProperty, "Cupon.URL");
                raiz.Children.Add(imagen);

                var encabezado = new StackLayout();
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
                // Uses the same converter with "*0.22", but only as a minimum height, so a long
                // discount text can still make the row taller.
                oferta.SetBinding(VisualElement.MinimumHeightRequestProperty, new Binding("Width", BindingMode.OneWay, (IValueConverter)Recurso("ArithmeticConverterKey"), "*0.22"));
                // Star widths 40 and 60 split the row 40% to 60% between the icon and the discount
                // text; for example, a 300-wide row gives 120 and 180.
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

                // Both toggles are added, and their opposite visibility bindings leave exactly one
                // showing at a time.
                raiz.Children.Add(CrearBotonMuestraMas("IconMasCupon", true));
                raiz.Children.Add(CrearBotonMuestraMas("IconMenosCupon", false));

                var condiciones = new StackLayout
                {
                    Margin = new Thickness(20),
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Restrictions and remarks show only while the item's MuestraMas is true, the same
                // state in which the non-inverso toggle is visible.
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
                // Only the icon receives taps; the caption below it has no gesture. The command
                // path resolves on the item rather than the page.
                var tapGuarda = new TapGestureRecognizer();
                tapGuarda.SetBinding(TapGestureRecognizer.CommandProperty, "GuardaCuponCommand");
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

                // The returned root becomes the card, and the list sets its BindingContext to the
                // item it displays.
                return raiz;
            });
        }
    }
}

using System;

namespace cylaza.Views
{
    using LorvoNo.Commons;
    using LorvoNo.Models;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using cylaza.Handlers;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChequeraPage : LorvoNo.Views.CustomNavBar
    {
        private string RedState;

        public ChequeraPage(LorvoNo.Behaviors.EventToCommandBehavior navigateBehavior)
        {
            // This must run before the handlers below, because it creates PickerEstados;
            // subscribing earlier would hit a null field.
            InitializeComponent();

            // The passed behavior is wired to Appearing here, separately from the Appearing
            // behavior that InitializeComponent adds for CargaCatalogosCommand.
            Appearing += EventNavigateBehavior.ExecuteNavigateBehavior(navigateBehavior);

            PickerEstados.SelectedIndexChanged += (sender, e) =>
            {
                // The cast holds because this handler is attached only to PickerEstados.
                var picker = (Picker)sender;
                var index = picker.SelectedIndex;
                switch (index)
                {
                    // Each index maps by position to the items bound from "Estados". If that list
                    // is reordered or changes length, these cases pick the wrong code.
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
                    // SelectedIndex is -1 when nothing is selected; that and any index past 31
                    // fall through here and keep the previous RedState.
                    default:
                        break;
                }
            };
        }

        /// <summary>
        /// Looks up an application-level resource. It needs Application.Current to be set, and the
        /// dictionary indexer throws if the key is missing.
        /// </summary>
        private static object AppResource(string key)
        {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the page in code. Children are added to rootGrid in order, so the settings panel
        /// draws over the content and the spinner, added last, covers everything while IsBusy is
        /// true.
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
            var cuponTemplate = new k
            {
                parentValues = new object[] { listView, cuponsLayout, mainLayout, rootGrid, this },
                root = this
            };
            listView.ItemTemplate = new DataTemplate(cuponTemplate.LoadDataTemplate);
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

            check1 = new CheckBox { StyleId = "check1" };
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

            check2 = new CheckBox { StyleId = "check2" };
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

        private async void CheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            var checkbox = (CheckBox)sender;
            if (checkbox.ClassId == "1" && e.Value)
                check2.IsChecked = false;
            if (checkbox.ClassId == "2" && e.Value)
                check1.IsChecked = false;
        }
    }
}

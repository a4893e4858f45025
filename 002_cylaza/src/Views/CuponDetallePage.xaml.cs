/*
 * Builds a coupon detail page entirely in code and binds every dynamic value to properties and
 * commands resolved on the page's binding context. InitializeComponent stacks three views in one
 * grid cell: the scrolling detail, a rating popup and a busy spinner. Later views draw over
 * earlier ones, and each shows or hides through its own bound flag. GetResource supplies styles,
 * colors, icons and converters, looking in the page's own dictionary before the application's. The
 * five star buttons and the OK button are kept in fields because the star click handler, not a
 * binding, turns the tapped star into the rating that OK sends with CalificaCuponCommand.
 */
using FFImageLoading.Forms;
using LorvoNo.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace cylaza.Views
{
#pragma warning disable CS4014
    public partial class CuponDetallePage : CustomNavBar
    {
        /// <summary>
        /// Kept as fields so Estrella_Clicked can find a tapped star's position by reference. They
        /// are set in CreateRatingPopup, which runs from the constructor before any click can
        /// arrive.
        /// </summary>
        private ImageButton estrella1, estrella2, estrella3, estrella4, estrella5;
        /// <summary>
        /// Held so Estrella_Clicked can store the rating as this button's CommandParameter; until a
        /// star is tapped that parameter stays unset.
        /// </summary>
        private Button okButton;
       
        public CuponDetallePage()
        {
            // The whole visual tree is built here synchronously, so every field is assigned once
            // the constructor returns.
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the page resources with a dictionary holding only the inverter. It must be set
        /// before the Create methods run, because GetResource reads it, and every other key falls
        /// through to the application resources.
        /// </summary>
        private void InitializeComponent()
        {
            var inverter = new NegateBooleanConverter();
            Resources = new ResourceDictionary();
            Resources.Add("inverter", inverter);
            Title = "Mis cupones";

            var root = new Grid
            {
                BackgroundColor = GetResource<Color>("AppBarBackgroundColor"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(CreateDetail(inverter));
            root.Children.Add(CreateRatingPopup());
            root.Children.Add(CreateSpinner());
            Content = root;
        }

        /// <summary>
        /// Returns the page-level value when the key is present, else reads the application
        /// dictionary by indexer, so a key missing from both fails there instead of yielding a
        /// default. A value whose type is not T fails at the cast. For example, "inverter" is
        /// served from the page, while "LabelStyle" comes from the application.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the scrolling content top to bottom: title, image, description, discount, date,
        /// the conditions toggle pair and panel, a spacer and the action footer. The inverter is
        /// passed in so the one instance registered in InitializeComponent converts every flag that
        /// is read through it.
        /// </summary>
        private View CreateDetail(IValueConverter inverter)
        {
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var title = new Label
            {
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 34,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("SubtitleStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            // Paths without an explicit source resolve against the page's BindingContext, so these
            // labels read members of its Cupon property; nom2 is used as given.
            title.SetBinding(Label.TextProperty, "Cupon.nom2");
            var header = new StackLayout();
            header.Children.Add(title);
            content.Children.Add(header);

            var image = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The height is bound to the image's own Width through the application's
            // ArithmeticConverterKey with parameter "*0.44", so it tracks the width as layout
            // changes instead of being fixed. source: image makes the path read the image rather
            // than the binding context.
            image.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("Width", BindingMode.OneWay, GetResource<IValueConverter>("ArithmeticConverterKey"), "*0.44", source: image));
            image.SetBinding(Image.SourceProperty, "Cupon.URL");
            content.Children.Add(image);

            var description = new Label
            {
                Margin = new Thickness(10),
                FontSize = 16,
                Style = GetResource<Style>("LabelBoldStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            description.SetBinding(Label.TextProperty, "Cupon.Descripcion");
            content.Children.Add(description);

            var discount = new Label
            {
                Margin = new Thickness(10, 0),
                FontSize = 22,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = GetResource<Style>("LabelBoldStyle"),
                VerticalTextAlignment = TextAlignment.Start
            };
            discount.SetBinding(Label.TextProperty, "Cupon.descuento");
            content.Children.Add(discount);

            var date = new Label
            {
                Margin = new Thickness(10),
                FontSize = 16,
                Style = GetResource<Style>("LabelBoldStyle")
            };
            date.SetBinding(Label.TextProperty, "Cupon.Fecha");
            content.Children.Add(date);

            // The two toggles share the MuestraMas flag and the tap command and differ only in
            // icon and in whether the inverter converts the flag.
            content.Children.Add(CreateConditionsToggle("IconMasCupon", inverter));
            content.Children.Add(CreateConditionsToggle("IconMenosCupon", null));

            var conditions = new StackLayout
            {
                Margin = new Thickness(20),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The restrictions and observations panel reads MuestraMas unconverted, like the
            // IconMenosCupon toggle, so both show and hide on the same value.
            conditions.SetBinding(VisualElement.IsVisibleProperty, "MuestraMas");
            conditions.Children.Add(CreateConditionsLabel("Cupon.Restricciones"));
            conditions.Children.Add(new BoxView
            {
                BackgroundColor = Color.White,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            conditions.Children.Add(CreateConditionsLabel("Cupon.Observaciones"));
            content.Children.Add(conditions);

            content.Children.Add(new BoxView
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var footer = new StackLayout();
            footer.Children.Add(new BoxView
            {
                BackgroundColor = GetResource<Color>("AppOrangeColor"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            });

            var actions = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            // Canjear shows according to Cupon.EsCanjeado passed through the inverter.
            actions.Children.Add(CreateActionButton("CanjeaCuponCommand", "Canjear", "BaseButtonStyle",
                "Cupon.EsCanjeado", inverter, LayoutOptions.Start));

            var rateContainer = new StackLayout();
            // Visibility is checked at two levels: this container reads Cupon.EsCalificado through
            // the inverter, and the Calificar button inside reads Cupon.EsCanjeado unconverted. A
            // hidden container hides the button whatever its own flag says.
            rateContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("Cupon.EsCalificado", converter: inverter));
            // Calificar runs ShowHideCalificaPopupCommand, the same command bound to the popup's
            // Cancelar button.
            rateContainer.Children.Add(CreateActionButton("ShowHideCalificaPopupCommand", "Calificar", "BaseButtonStyle",
                "Cupon.EsCanjeado", null, LayoutOptions.Center));
            actions.Children.Add(rateContainer);

            // Both Eliminar buttons run EliminaCuponCommand and differ in the flag that shows them
            // and in alignment. This one reads Cupon.EsCalificado unconverted; the next reads
            // Cupon.EsCanjeado through the inverter.
            actions.Children.Add(CreateActionButton("EliminaCuponCommand", "Eliminar", "CancelButtonStyle",
                "Cupon.EsCalificado", null, LayoutOptions.Center));
            actions.Children.Add(CreateActionButton("EliminaCuponCommand", "Eliminar", "CancelButtonStyle",
                "Cupon.EsCanjeado", inverter, LayoutOptions.End));
            footer.Children.Add(actions);

            footer.Children.Add(new BoxView
            {
                BackgroundColor = GetResource<Color>("AppOrangeColor"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            });
            content.Children.Add(footer);

            // Only the detail scrolls. The popup and spinner are siblings in the root grid, so
            // they stay in place over it.
            return new ScrollView { Content = content };
        }

        /// <summary>
        /// Builds one row of icon plus fixed label. Its visibility comes from MuestraMas through
        /// visibilityConverter; a null converter leaves the bound bool unconverted.
        /// </summary>
        private StackLayout CreateConditionsToggle(string iconKey, IValueConverter visibilityConverter)
        {
            var toggle = new StackLayout
            {
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            toggle.SetBinding(VisualElement.IsVisibleProperty, new Binding("MuestraMas", converter: visibilityConverter));

            // The recognizer sits on the whole row, so tapping either the icon or the text runs
            // MuestraMasCommand.
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "MuestraMasCommand");
            toggle.GestureRecognizers.Add(tap);

            toggle.Children.Add(new Image
            {
                HeightRequest = 25,
                Source = GetResource<ImageSource>(iconKey)
            });
            toggle.Children.Add(new Label
            {
                Style = GetResource<Style>("LabelBoldStyle"),
                Text = "Descripción y condiciones",
                VerticalTextAlignment = TextAlignment.Center
            });
            return toggle;
        }

        /// <summary>
        /// Produces centered conditions text in AppOrangeColor2, bound to the given path under the
        /// binding context.
        /// </summary>
        private Label CreateConditionsLabel(string textPath)
        {
            var label = new Label
            {
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("LabelStyle"),
                TextColor = GetResource<Color>("AppOrangeColor2")
            };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        /// <summary>
        /// Shared factory for the footer buttons. Command and visibility both come from bindings,
        /// with a null visibilityConverter using the bound bool as is. Margin, font size and height
        /// are the same for every button made here.
        /// </summary>
        private Button CreateActionButton(string commandPath, string text, string styleKey,
            string visiblePath, IValueConverter visibilityConverter, LayoutOptions verticalOptions)
        {
            var button = new Button
            {
                Margin = new Thickness(10, 0),
                FontSize = 16,
                HeightRequest = 36,
                Style = GetResource<Style>(styleKey),
                Text = text,
                VerticalOptions = verticalOptions
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath, converter: visibilityConverter));
            return button;
        }

        /// <summary>
        /// Builds the full-page rating overlay on the BlackTransparent background. It shows while
        /// ShowPopupCalificar is true and, being added after the detail in the root grid, covers
        /// it.
        /// </summary>
        private View CreateRatingPopup()
        {
            var popup = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = GetResource<Color>("BlackTransparent"),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(popup, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popup, AbsoluteLayoutFlags.All);
            popup.SetBinding(VisualElement.IsVisibleProperty, "ShowPopupCalificar");

            var body = new StackLayout();
            body.Children.Add(new Label
            {
                Margin = new Thickness(0, 5, 0, 5),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("SubtitleStyle"),
                Text = "Calificar cupón"
            });
            body.Children.Add(new Label
            {
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("LabelStyle"),
                Text = "Déjanos tus comentarios y una calificación de satisfacción"
            });

            var stars = new StackLayout
            {
                Margin = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            // Each star is created separately so it is a distinct object that Array.IndexOf in
            // Estrella_Clicked can tell apart. The order they are added here matches the order of
            // the array there.
            estrella1 = CreateStar();
            estrella2 = CreateStar();
            estrella3 = CreateStar();
            estrella4 = CreateStar();
            estrella5 = CreateStar();
            stars.Children.Add(estrella1);
            stars.Children.Add(estrella2);
            stars.Children.Add(estrella3);
            stars.Children.Add(estrella4);
            stars.Children.Add(estrella5);
            body.Children.Add(stars);

            // MaxLength caps the comment at 120 characters in the control itself. Text binds to
            // Comentarios with the Editor's default two-way mode, so typed text flows back to the
            // binding context.
            var comments = new Editor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MaxLength = 120,
                Placeholder = "Comentarios",
                VerticalOptions = LayoutOptions.Center
            };
            comments.SetBinding(Editor.TextProperty, "Comentarios");
            comments.TextChanged += Editor_TextChanged;
            body.Children.Add(comments);

            var commentError = new Label
            {
                Style = GetResource<Style>("LabelOrangeBaseStyle")
            };
            // The error label's visibility and text both come from ComentarioValidator, so the
            // message appears only while HasError is true.
            commentError.SetBinding(VisualElement.IsVisibleProperty, "ComentarioValidator.HasError");
            commentError.SetBinding(Label.TextProperty, "ComentarioValidator.Message");
            body.Children.Add(commentError);

            var buttons = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // OK sends CalificaCuponCommand with whatever CommandParameter the most recent star
            // tap stored.
            okButton = new Button
            {
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetResource<Style>("BaseButtonStyle"),
                Text = "OK"
            };
            okButton.SetBinding(Button.CommandProperty, "CalificaCuponCommand");
            // OK goes in column 0 and Cancelar in column 1, side by side. ColumnSpacing 0 leaves
            // the button margins as the only gap between them.
            Grid.SetColumn(okButton, 0);
            buttons.Children.Add(okButton);

            var cancelButton = new Button
            {
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetResource<Style>("CancelButtonStyle"),
                Text = "Cancelar"
            };
            cancelButton.SetBinding(Button.CommandProperty, "ShowHideCalificaPopupCommand");
            Grid.SetColumn(cancelButton, 1);
            buttons.Children.Add(cancelButton);
            body.Children.Add(buttons);

            // The 35 margin insets the card from the dimmed backdrop. Wrapping it in a ScrollView
            // lets a tall card, for example one whose editor has grown through AutoSize, scroll on
            // short screens.
            var frame = new Frame
            {
                Margin = new Thickness(35),
                Padding = new Thickness(20),
                BackgroundColor = GetResource<Color>("AppBarBackgroundColor"),
                CornerRadius = 15f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = body
            };

            popup.Children.Add(new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = frame
            });
            return popup;
        }

        /// <summary>
        /// Each star starts with the StarIn image. Only its opacity changes later; the image never
        /// does.
        /// </summary>
        private ImageButton CreateStar()
        {
            var star = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Source = GetResource<ImageSource>("StarIn"),
                WidthRequest = 30
            };
            // Every star raises Estrella_Clicked, so the handler must tell the stars apart by sender and
            // not by the handler name.
            star.Clicked += Estrella_Clicked;
            return star;
        }

        /// <summary>
        /// The tapped star and those before it stay lit, the rest dim; the count (1 to 5) goes
        /// to CalificaCuponCommand as its parameter.
        /// </summary>
        private void Estrella_Clicked(object sender, System.EventArgs e)
        {
            var estrellas = new[] { estrella1, estrella2, estrella3, estrella4, estrella5 };
            // For example, tapping the third star makes IndexOf return 2, so calificacion is 3.
            // Stars 0 to 2 keep opacity 1, stars 3 and 4 drop to 0.3, and OK receives 3. A later
            // tap overwrites both the opacities and the parameter, so only the latest tap counts.
            var calificacion = System.Array.IndexOf(estrellas, sender) + 1;
            for (int i = 0; i < estrellas.Length; i++)
                estrellas[i].Opacity = i < calificacion ? 1 : 0.3;
            okButton.CommandParameter = calificacion;
        }

        /// <summary>
        /// The text reaches Comentarios through its binding; the view model validates it into
        /// ComentarioValidator.
        /// </summary>
        private void Editor_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Builds the full-page busy indicator, added last to the root grid so it covers both the
        /// detail and the popup while IsBusy is true. Its background comes from SpinnerBackground.
        /// </summary>
        private View CreateSpinner()
        {
            var spinner = new LorvoNo.Views.SpinnerView();
            spinner.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0, 0, 0, 0));
            AbsoluteLayout.SetLayoutBounds(spinner, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(spinner, AbsoluteLayoutFlags.All);
            spinner.BackgroundColor = GetResource<Color>("SpinnerBackground");
            spinner.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            spinner.VerticalOptions = LayoutOptions.FillAndExpand;
            return spinner;
        }
    }
#pragma warning restore CS4014
}

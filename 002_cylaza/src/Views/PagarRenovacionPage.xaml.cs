/*
 * Builds a renewal payment page entirely in code, with three stacked sections whose visibility
 * follows the bound Paso1, Paso2 and Paso3 flags. Together they walk through choosing a payment
 * method, paying by card or in cash, and showing a confirmation list. Inputs, toggles and buttons
 * are wired through string binding and command paths, so their values and actions live on the
 * page's binding context rather than in this class. Shared helper factories give labels, entries,
 * buttons and panels a common look drawn from dynamic resources. A spinner overlay tracks IsBusy,
 * and a messaging subscription toggles the navigation back button.
 */
using System;
using Openpay.CardValidation.Core.Constants;
using Openpay.CardValidation.Core.Service;
using Plugin.Media;
using Plugin.Media.Abstractions;
using cylaza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using LorvoNo.Behaviors;
using LorvoNo.Views;
using LorvoNo.Widgets;
using cylaza.Widgets;

namespace cylaza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagarRenovacionPage : CustomNavBar
    {
        /// <summary>
        /// Kept as a field, unlike the other controls, so the Pay button can be reached after
        /// construction; its enabled state and background come from the PagarRenovacion and
        /// ColorActiveButton bindings.
        /// </summary>
        private Button BtnPagaRenovacion;

        public PagarRenovacionPage()
        {
            InitializeComponent();
            // Any String sender publishing HideNavigationBackButton with a bool reaches this
            // handler: true hides the navigation back button and false restores it. The lambda is
            // marked async but awaits nothing, so it completes synchronously.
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
        /// <summary>
        /// Returning true consumes the hardware back press on every call, so the device back button
        /// never leaves this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// The page's own Resources are filled first so that LoadDataTemplate can read them.
        /// Sections bound to PagoTarjeta and PagoEfectivo appear inside steps 1 and 2. In the card
        /// grid, the back face spans columns 1-2 of row 1 and the front spans columns 0-1 of both
        /// rows. The front is added later, so it draws on top and leaves the CVC entry visible in
        /// the 60-unit third column. Currency labels use C2, so a Saldo of 1500 renders with two
        /// decimals in the current culture's currency format. The spinner fills the page through
        /// proportional bounds (0,0,1,1) and, being added after the content, covers it while IsBusy
        /// is true.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Renovación";
            // LoadDataTemplate reads these keys from the page's own Resources.
            foreach (var key in new[] { "SubtitleStyle", "LabelStyle", "AppOrangeColor" })
                Resources[key] = Application.Current.Resources[key];

            // Step 1: payment method selection
            var paso1 = new StackLayout { Orientation = StackOrientation.Vertical };
            paso1.SetBinding(IsVisibleProperty, "Paso1");
            paso1.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    ToggleRow("PagoTarjeta", NormalLabel("Pago con tarjeta (Meses sin Int.)")),
                    ToggleRow("PagoEfectivo", NormalLabel("Pago en efectivo"))
                }
            });

            var tarjetas = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    NormalLabel("Tarjetas de débito", TextAlignment.Center),
                    LogoImage("cards2.png"),
                    NormalLabel("Tarjetas de crédito", TextAlignment.Center),
                    LogoImage("cards1.png")
                }
            };
            tarjetas.SetBinding(IsVisibleProperty, "PagoTarjeta");
            paso1.Children.Add(tarjetas);

            paso1.Children.Add(LogoRow("PagoEfectivo", "tienda1.png", "tienda2.png"));
            paso1.Children.Add(LogoRow("PagoEfectivo", "tienda3.png", "tienda4.png"));
            paso1.Children.Add(ToggleRow("AceptaTyC", NormalLabel("Acepta términos, condiciones y privacidad", TextAlignment.Center)));

            var documentos = new Button { BackgroundColor = Color.Transparent, Text = "Ver documentos" };
            documentos.SetBinding(Button.CommandProperty, "MuestraDocumentosCommand");
            paso1.Children.Add(documentos);

            var aviso = new RoundedCornerView { BorderWidth = 2, RoundedCornerRadius = 20 };
            aviso.SetDynamicResource(RoundedCornerView.BorderColorProperty, "AppOrangeColor");
            aviso.SetBinding(IsVisibleProperty, "PagoTarjeta");
            aviso.Children.Add(new StackLayout
            {
                Padding = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    NormalLabel("Recomendamos revisar con tu banco los niveles de seguridad de las tarjetas bancarias para compras e-commerce ya que pueden generar rechazos automáticos.", TextAlignment.Center)
                }
            });
            paso1.Children.Add(aviso);

            paso1.Children.Add(new Label { Text = "" });
            paso1.Children.Add(OrangeButton("Comprar", "ComprarCommand"));
            paso1.Children.Add(new Label { Text = "" });

            // Step 2: payment
            var paso2 = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand };
            paso2.SetBinding(IsVisibleProperty, "Paso2");

            var pagoTarjeta = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand };
            pagoTarjeta.SetBinding(IsVisibleProperty, "PagoTarjeta");
            pagoTarjeta.Children.Add(HeaderGrid("¡FELICIDADES!"));

            var tarjeta = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = 170 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 60 }
                }
            };

            var reversoColor = Color.FromHex("#DFDED8");
            var cvv = NumericEntry("CVC", 4, "Cvv2");
            cvv.Margin = 10;
            cvv.HorizontalOptions = LayoutOptions.End;
            var reverso = new RoundedCornerView { BorderColor = reversoColor, BorderWidth = 2, RoundedCornerRadius = 30 };
            reverso.Children.Add(new StackLayout
            {
                Padding = 0,
                BackgroundColor = reversoColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new BoxView
                    {
                        Margin = new Thickness(0, 20, 0, 20),
                        BackgroundColor = Color.FromHex("#8D8C86"),
                        HeightRequest = 30,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    cvv
                }
            });
            tarjeta.Children.Add(reverso, 1, 3, 1, 2);

            var frenteColor = Color.FromHex("#EEF1EF");
            var titular = new LoginEntry
            {
                BackgroundColor = Color.White,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Nombre del titular"
            };
            titular.SetBinding(Entry.TextProperty, "HolderName");
            var numero = NumericEntry("Número de tarjeta", 16, "Number");
            numero.FontSize = 12;
            numero.HorizontalOptions = LayoutOptions.FillAndExpand;
            var separador = NormalLabel("/");
            separador.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            separador.VerticalOptions = LayoutOptions.Center;
            var frente = new RoundedCornerView { BorderColor = frenteColor, BorderWidth = 2, RoundedCornerRadius = 30 };
            frente.Children.Add(new StackLayout
            {
                Padding = 20,
                BackgroundColor = frenteColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    titular,
                    numero,
                    NormalLabel("VALID THRU"),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            NumericEntry("MM", 2, "ExpirationMonth"),
                            separador,
                            NumericEntry("AA", 2, "ExpirationYear")
                        }
                    }
                }
            });
            tarjeta.Children.Add(frente, 0, 2, 0, 2);
            pagoTarjeta.Children.Add(tarjeta);

            var total = NormalLabel();
            total.HorizontalOptions = LayoutOptions.End;
            total.SetBinding(Label.TextProperty, "Saldo", stringFormat: "Total: {0:C2}");

            var sinIntereses = NormalLabel("Sin intereses");
            sinIntereses.SetDynamicResource(Label.TextColorProperty, "AppOrangeColor");

            var pagoUnico = NormalLabel();
            pagoUnico.SetBinding(Label.TextProperty, "Saldo", stringFormat: "Pago único de {0:C2}");

            var pagoMeses = NormalLabel();
            pagoMeses.SetBinding(Label.TextProperty, "SaldoMeses", stringFormat: "03 x {0:C2}");

            var bancos = NormalLabel("Bancos Participantes");
            bancos.SetDynamicResource(Label.TextColorProperty, "AppOrangeColor");

            var seguridad = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            seguridad.Children.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    NormalLabel("Transacciones realizadas vía:"),
                    new Image { Source = "openpay.png" }
                }
            }, 0, 0);
            seguridad.Children.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image { Source = "security.png" },
                    NormalLabel("Tus pagos se realizan de forma segura con encriptacion de 256 bits")
                }
            }, 1, 0);

            BtnPagaRenovacion = new Button
            {
                StyleId = "BtnPagaRenovacion",
                BorderRadius = 20,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Pagar",
                TextColor = Color.White
            };
            BtnPagaRenovacion.SetBinding(BackgroundColorProperty, "ColorActiveButton");
            BtnPagaRenovacion.SetBinding(Button.CommandProperty, "PagarCommand");
            BtnPagaRenovacion.SetDynamicResource(Button.FontFamilyProperty, "NormalFont");
            BtnPagaRenovacion.SetBinding(IsEnabledProperty, "PagarRenovacion");

            pagoTarjeta.Children.Add(PanelView(
                total,
                new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = { NormalLabel("¿En cuántas mensualidades?"), sinIntereses }
                },
                ToggleRow("PagoUnico", pagoUnico),
                ToggleRow("PagoMeses", pagoMeses),
                bancos,
                seguridad,
                BtnPagaRenovacion));
            paso2.Children.Add(pagoTarjeta);

            var pagoEfectivo = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand };
            pagoEfectivo.SetBinding(IsVisibleProperty, "PagoEfectivo");
            pagoEfectivo.Children.Add(HeaderGrid("PAGO"));

            var descarga = new Span { Text = "Descargar recibo de pago   " };
            descarga.SetDynamicResource(Span.TextColorProperty, "AppOrangeColor");
            var icono = new Span { FontSize = 16, Text = FontAwesomeXamarin.FADownload };
            icono.SetDynamicResource(Span.FontFamilyProperty, "FontAwesomeFamily");
            icono.SetDynamicResource(Span.TextColorProperty, "AppBlueColor");
            var recibo = new Label
            {
                Margin = 30,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString { Spans = { descarga, icono } }
            };
            var reciboTap = new TapGestureRecognizer();
            reciboTap.SetBinding(TapGestureRecognizer.CommandProperty, "ReciboCommand");
            recibo.GestureRecognizers.Add(reciboTap);

            pagoEfectivo.Children.Add(PanelView(
                InstructionLabel("Realice su pago en cualquiera de las tiendas afiliadas"),
                InstructionLabel("Una vez haya realizado su pago, en un lapso aproximado de 30 minutos el sistema validará su solicitud de forma automática, recibirá un correo de notificación y podrá iniciar sesión en la aplicación."),
                InstructionLabel("No olvide el PIN ni el correo electrónico que registró."),
                InstructionLabel("¡Gracias por su preferencia!"),
                new Image { Source = "tienda1.png" },
                new Image { Source = "tienda2.png" },
                new Image { Source = "tienda3.png" },
                new Image { Source = "tienda4.png" },
                recibo,
                OrangeButton("Continuar", "ContinuarCommand")));
            paso2.Children.Add(pagoEfectivo);

            // Step 3: details
            var paso3 = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand };
            paso3.SetBinding(IsVisibleProperty, "Paso3");
            var detalles = new ListView
            {
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            detalles.SetBinding(ListView.ItemsSourceProperty, "Detalles");
            detalles.SetDynamicResource(ListView.SeparatorColorProperty, "AppGrayColor");
            paso3.Children.Add(detalles);
            paso3.Children.Add(OrangeButton("Continuar", "ContinuarCommand"));

            var pie = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
            pie.SetBinding(IsVisibleProperty, "Paso3");

            var contenido = new StackLayout
            {
                Padding = 20,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { paso1, paso2, paso3, pie }
            };

            var principal = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = contenido }
                }
            };
            AbsoluteLayout.SetLayoutBounds(principal, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(principal, AbsoluteLayoutFlags.All);

            var spinner = new SpinnerView
            {
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(spinner, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(spinner, AbsoluteLayoutFlags.All);
            spinner.SetDynamicResource(BackgroundColorProperty, "SpinnerBackground");
            spinner.SetBinding(IsVisibleProperty, "IsBusy");

            Content = new AbsoluteLayout
            {
                BackgroundColor = Color.White,
                Children = { principal, spinner }
            };
        }

        /// <summary>
        /// Every plain label on the page goes through here to pick up the NormalFont dynamic
        /// resource; text defaults to null for labels whose Text is bound afterwards.
        /// </summary>
        private static Label NormalLabel(string text = null, TextAlignment alignment = TextAlignment.Start)
        {
            var label = new Label { Text = text, HorizontalTextAlignment = alignment };
            label.SetDynamicResource(Label.FontFamilyProperty, "NormalFont");
            return label;
        }

        private static Label InstructionLabel(string text)
        {
            var label = NormalLabel(text);
            label.HorizontalOptions = LayoutOptions.Center;
            return label;
        }

        /// <summary>
        /// The fixed 40-unit height keeps the card and store logos at one uniform height.
        /// </summary>
        private static Image LogoImage(string source)
        {
            return new Image { HeightRequest = 40, HorizontalOptions = LayoutOptions.Center, Source = source };
        }

        /// <summary>
        /// Pairs two logos side by side and shows them only while visiblePath is true, as with the
        /// two store rows bound to PagoEfectivo.
        /// </summary>
        private static StackLayout LogoRow(string visiblePath, string first, string second)
        {
            var row = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { LogoImage(first), LogoImage(second) }
            };
            row.SetBinding(IsVisibleProperty, visiblePath);
            return row;
        }

        /// <summary>
        /// Switch.IsToggled binds two-way by default, so flipping the switch writes back to
        /// togglePath, for example PagoUnico or AceptaTyC.
        /// </summary>
        private static StackLayout ToggleRow(string togglePath, Label label)
        {
            var toggle = new Switch();
            toggle.SetBinding(Switch.IsToggledProperty, togglePath);
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { toggle, label }
            };
        }

        /// <summary>
        /// Entry.Text binds two-way by default, so typed digits flow back to textPath. maxLength
        /// caps the input: 16 for the card number, 4 for CVC, and 2 each for month and year.
        /// </summary>
        private static LoginEntry NumericEntry(string placeholder, int maxLength, string textPath)
        {
            var entry = new LoginEntry
            {
                BackgroundColor = Color.White,
                Keyboard = Keyboard.Numeric,
                MaxLength = maxLength,
                Placeholder = placeholder
            };
            entry.SetBinding(Entry.TextProperty, textPath);
            entry.Behaviors.Add(new NumericValidationBehavior());
            return entry;
        }

        /// <summary>
        /// The shared orange button is used for Comprar and both Continuar buttons; its color is a
        /// dynamic resource, so it follows later changes to AppOrangeColor.
        /// </summary>
        private static Button OrangeButton(string text, string commandPath)
        {
            var button = new Button
            {
                BorderRadius = 20,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = text,
                TextColor = Color.White
            };
            button.SetDynamicResource(BackgroundColorProperty, "AppOrangeColor");
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetDynamicResource(Button.FontFamilyProperty, "NormalFont");
            return button;
        }

        /// <summary>
        /// Wraps the title in a one-column grid with a fixed 50-unit row so both step headers take
        /// the same height.
        /// </summary>
        private static Grid HeaderGrid(string text)
        {
            var header = new Label
            {
                Margin = 0,
                FontAttributes = FontAttributes.Bold,
                FontSize = 30,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = text,
                VerticalTextAlignment = TextAlignment.Center
            };
            header.SetDynamicResource(StyleProperty, "SubtitleStyle");
            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = 50 } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            grid.Children.Add(header, 0, 0);
            return grid;
        }

        /// <summary>
        /// Copies the children in argument order into a padded white stack inside a rounded gray
        /// border; with two 20-unit paddings, the content sits 40 units inside the border.
        /// </summary>
        private static RoundedCornerView PanelView(params View[] children)
        {
            var content = new StackLayout
            {
                Padding = 20,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            foreach (var child in children)
                content.Children.Add(child);

            var panel = new RoundedCornerView
            {
                Padding = 20,
                BorderColor = Color.FromHex("#8D8C86"),
                BorderWidth = 2,
                RoundedCornerRadius = 30
            };
            panel.Children.Add(content);
            return panel;
        }

        #region Data Templates
        /// <summary>
        ///  LoadDataTemplate.
        /// </summary>
        object LoadDataTemplate() {
            {
                // The ListView's DataTemplate calls this for each cell it creates, so every row
                // gets fresh views bound to its own item from Detalles.
                Label titulo = new Label {
                    Margin = new Thickness(0d),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 30,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "¡FELICIDADES!",
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(titulo, 0);
                Grid.SetColumn(titulo, 0);
                Grid.SetColumnSpan(titulo, 2);
                // Indexing Resources throws KeyNotFoundException if the page does not define this
                // key, so the page's resources must be loaded before the template is built.
                // Assigning the style after the initializer means any property the style sets
                // overrides the font size and bold set above.
                titulo.Style = (Style)this.Resources["SubtitleStyle"];
                // Downsampling to the 300x300 view size decodes the IMAGEN_PROC image at display
                // size rather than at full resolution.
                CachedImage cachedImage = new CachedImage {
                    DownsampleToViewSize = true,
                    HeightRequest = 300,
                    WidthRequest = 300,
                };
                Grid.SetRow(cachedImage, 1);
                Grid.SetColumn(cachedImage, 0);
                Grid.SetColumnSpan(cachedImage, 2);
                cachedImage.SetBinding(CachedImage.SourceProperty, new Binding("IMAGEN_PROC"));
                Label etiquetaImagen = new Label {
                };
                // Bound to the same IMAGEN_PROC value, so a value of 5 would read "Imagen 5", but
                // the transparent text color set next keeps it invisible.
                etiquetaImagen.SetBinding(Label.TextProperty, new Binding("IMAGEN_PROC", stringFormat: "Imagen {0}"));
                etiquetaImagen.TextColor = Color.Transparent;
                Grid grid = new Grid {
                    RowDefinitions = {
                        new RowDefinition {
                            Height = new GridLength(50, GridUnitType.Absolute)},
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition {
                            Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {
                            Width = new GridLength(1, GridUnitType.Star)},
                    },
                    Children = {
                        titulo,
                        cachedImage,
                        etiquetaImagen,
                    },
                };
                StackLayout contenido = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                };
                contenido.Children.Add(grid);
                StackLayout filaBeneficios = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                };
                {
                    Label beneficios = new Label {
                        Text = "Ahora puedes gozar de todos los beneficios de tu membresía CYLAZA.",
                    };
                    // Casting a missing or non-Style resource throws, so LabelStyle must be among
                    // the keys InitializeComponent copies into the page's resources.
                    beneficios.Style = (Style)this.Resources["LabelStyle"];
                    filaBeneficios.Children.Add(beneficios);
                }
                contenido.Children.Add(filaBeneficios);
                {
                    BoxView boxView = new BoxView {
                        BackgroundColor = Color.Silver,
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    contenido.Children.Add(boxView);
                }
                {
                    Label avisoCorreo = new Label {
                        Text = "Enviamos un correo electrónico con tus datos:",
                    };
                    avisoCorreo.Style = (Style)this.Resources["LabelStyle"];
                    contenido.Children.Add(avisoCorreo);
                }
                {
                    StackLayout filaMembresia = new StackLayout {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                    };
                    {
                        Label etiquetaMembresia = new Label {
                            Text = "Membresía:",
                        };
                        etiquetaMembresia.Style = (Style)this.Resources["LabelStyle"];
                        filaMembresia.Children.Add(etiquetaMembresia);
                    }
                    {
                        Label valorMembresia = new Label {
                        };
                        valorMembresia.Style = (Style)this.Resources["LabelStyle"];
                        // This path resolves against the row item: first its Datos property, then
                        // MEMBRESIA on that object.
                        valorMembresia.SetBinding(Label.TextProperty, new Binding("Datos.MEMBRESIA"));
                        // Set after the style, so the orange is applied on top of LabelStyle; the
                        // cast throws unless AppOrangeColor holds a Color.
                        valorMembresia.TextColor = (Color)this.Resources["AppOrangeColor"];
                        filaMembresia.Children.Add(valorMembresia);
                    }
                    contenido.Children.Add(filaMembresia);
                }
                {
                    StackLayout filaUsuario = new StackLayout {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                    };
                    {
                        Label etiquetaUsuario = new Label {
                            Text = "Usuario:",
                        };
                        etiquetaUsuario.Style = (Style)this.Resources["LabelStyle"];
                        filaUsuario.Children.Add(etiquetaUsuario);
                    }
                    {
                        Label valorUsuario = new Label {
                        };
                        valorUsuario.Style = (Style)this.Resources["LabelStyle"];
                        // This path reads MEMBRESIA.EMAIL directly from the row item, unlike the
                        // Datos.MEMBRESIA path above.
                        valorUsuario.SetBinding(Label.TextProperty, new Binding("MEMBRESIA.EMAIL"));
                        valorUsuario.TextColor = (Color)this.Resources["AppOrangeColor"];
                        filaUsuario.Children.Add(valorUsuario);
                    }
                    contenido.Children.Add(filaUsuario);
                }
                // HasUnevenRows on the list lets each ViewCell size itself to this stacked
                // content.
                return new ViewCell {
                    View = contenido,
                };
            }
        }
        #endregion
    }
}

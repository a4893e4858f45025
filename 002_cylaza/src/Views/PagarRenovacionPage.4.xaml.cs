using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace cylaza.Views
{
    /// <inheritdoc cref="CustomNavBar" />
    /// <summary>
    ///  PagarRenovacionPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagarRenovacionPage : CustomNavBar
    {
        #region Data Templates
        /// <summary>
        ///  LoadDataTemplate.
        /// </summary>
        object LoadDataTemplate() {
            {
                // The title sits in row 0 spanning both star columns, so it is centred across the
                // full card width.
                Label label = new Label {
                    Margin = new Thickness(0d),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 30,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "¡FELICIDADES!",
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 0);
                Grid.SetColumnSpan(label, 2);
                // Indexing Resources throws KeyNotFoundException if the page does not define this
                // key, so the page's resources must be loaded before the template is built.
                Style style = (Style)this.Resources["SubtitleStyle"];
                // Assigning the style after the initializer means any property the style sets
                // overrides the font size and bold set above.
                label.Style = style;
                CachedImage cachedImage = new CachedImage {
                    DownsampleToViewSize = true,
                    HeightRequest = 300,
                    WidthRequest = 300,
                };
                Grid.SetRow(cachedImage, 1);
                Grid.SetColumn(cachedImage, 0);
                Grid.SetColumnSpan(cachedImage, 2);
                // The image source comes from the cell's binding context, so each row of the list
                // can show a different image.
                cachedImage.SetBinding(CachedImage.SourceProperty, new Binding("IMAGEN_PROC"));
                // Without Grid.Set calls this label defaults to row 0, column 0 and is drawn over
                // the title.
                Label label1 = new Label {
                };
                // This label shows the same IMAGEN_PROC value formatted as "Imagen {0}", and the
                // transparent text colour keeps it from being seen.
                Binding binding = new Binding("IMAGEN_PROC", stringFormat: "Imagen {0}");
                label1.SetBinding(Label.TextProperty, binding);
                label1.TextColor = Color.Transparent;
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
                        label,
                        cachedImage,
                        label1,
                    },
                };
                // The card is a vertical stack: the title and image grid, the benefits note, a
                // one-unit separator, the email notice, then the membership and user rows.
                StackLayout stackLayout = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                };
                stackLayout.Children.Add(grid);
                StackLayout stackLayout1 = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                };
                {
                    Label label3 = new Label {
                        Text = "Ahora puedes gozar de todos los beneficios de tu membresía CYLAZA.",
                    };
                    Style style2 = (Style)this.Resources["LabelStyle"];
                    label3.Style = style2;
                    stackLayout1.Children.Add(label3);
                }
                stackLayout.Children.Add(stackLayout1);
                {
                    // HeightRequest 1 with FillAndExpand draws a thin full-width line between the
                    // benefits note and the email notice.
                    BoxView boxView = new BoxView {
                        BackgroundColor = Color.Silver,
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    stackLayout.Children.Add(boxView);
                }
                {
                    Label label4 = new Label {
                        Text = "Enviamos un correo electrónico con tus datos:",
                    };
                    Style style3 = (Style)this.Resources["LabelStyle"];
                    label4.Style = style3;
                    stackLayout.Children.Add(label4);
                }
                {
                    StackLayout stackLayout2 = new StackLayout {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                    };
                    {
                        Label label5 = new Label {
                            Text = "Membresía:",
                        };
                        Style style4 = (Style)this.Resources["LabelStyle"];
                        label5.Style = style4;
                        stackLayout2.Children.Add(label5);
                    }
                    {
                        Label label6 = new Label {
                        };
                        Style style6 = (Style)this.Resources["LabelStyle"];
                        label6.Style = style6;
                        // The dotted path resolves Datos first, then MEMBRESIA; if Datos is null
                        // the label shows no text and no exception is raised.
                        Binding binding1 = new Binding("Datos.MEMBRESIA");
                        label6.SetBinding(Label.TextProperty, binding1);
                        Color cOLOR = (Color)this.Resources["AppOrangeColor"];
                        label6.TextColor = cOLOR;
                        stackLayout2.Children.Add(label6);
                    }
                    stackLayout.Children.Add(stackLayout2);
                }
                {
                    StackLayout stackLayout3 = new StackLayout {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                    };
                    {
                        Label label7 = new Label {
                            Text = "Usuario:",
                        };
                        Style style5 = (Style)this.Resources["LabelStyle"];
                        label7.Style = style5;
                        stackLayout3.Children.Add(label7);
                    }
                    {
                        Label label8 = new Label {
                        };
                        Style style7 = (Style)this.Resources["LabelStyle"];
                        label8.Style = style7;
                        // This path starts at MEMBRESIA on the context, not at Datos as the
                        // membership number does, so both objects must be reachable from the same
                        // context.
                        Binding binding2 = new Binding("MEMBRESIA.EMAIL");
                        label8.SetBinding(Label.TextProperty, binding2);
                        Color cOLOR1 = (Color)this.Resources["AppOrangeColor"];
                        label8.TextColor = cOLOR1;
                        stackLayout3.Children.Add(label8);
                    }
                    stackLayout.Children.Add(stackLayout3);
                }
                // The stack is wrapped in a ViewCell because templates for list items must return
                // a Cell rather than a bare View.
                ViewCell viewCell = new ViewCell {
                    View = stackLayout,
                };
                return viewCell;
            }
        }
        #endregion
    }
}

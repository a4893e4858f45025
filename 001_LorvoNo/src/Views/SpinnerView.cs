/*
 * Builds its whole layout in code: an always-running white ActivityIndicator above a hidden white
 * label, centred in a StackLayout; ShowWaitMsg only toggles that label's visibility.
 */
using Xamarin.Forms;

namespace LorvoNo.Views
{
    /// <summary>
    /// Busy overlay: a running indicator centred over the page, with a wait message under it
    /// while ShowWaitMsg is true.
    /// </summary>
    public class SpinnerView : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes, not for the default false, so the label's
        /// own IsVisible = false in the constructor keeps the two in step at start.
        /// </summary>
        public static readonly BindableProperty ShowWaitMsgProperty = BindableProperty.Create(nameof(ShowWaitMsg), typeof(bool), typeof(SpinnerView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SpinnerView)bindable).mensaje.IsVisible = (bool)newValue);

        public bool ShowWaitMsg
        {
            get { return (bool)GetValue(ShowWaitMsgProperty); }
            set { SetValue(ShowWaitMsgProperty, value); }
        }

        private readonly Label mensaje;

        public SpinnerView()
        {
            mensaje = new Label
            {
                Text = "Procesando, por favor espere...",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = false
            };
            Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { new ActivityIndicator { IsRunning = true, Color = Color.White }, mensaje }
            };
        }
    }
}

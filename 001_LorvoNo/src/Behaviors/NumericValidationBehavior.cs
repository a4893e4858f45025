/*
 * Strips every non-digit from an Entry's text as it changes, so 12a3 becomes 123.
 */
using System.Linq;
using Xamarin.Forms;

namespace LorvoNo.Behaviors
{
    /// <summary>
    /// Keeps only the digits of what is typed into the Entry.
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            var digitos = new string(e.NewTextValue.Where(char.IsDigit).ToArray());
            // Writing Text raises TextChanged again with only digits; that pass finds nothing to
            // change, so the handler stops after one rewrite.
            if (digitos != e.NewTextValue)
                ((Entry)sender).Text = digitos;
        }
    }
}

// Stand-in for PanCardView: CardsView/CoverFlowView hold their items and the shown card; moving to
// another card (SelectedIndex) raises ItemDisappearing for the card leaving view. Nothing draws them.
using System.Collections;
using Xamarin.Forms;
using PanCardView.EventArgs;

namespace PanCardView
{
    public delegate void CardsViewItemDisappearingHandler(CardsView view, ItemDisappearingEventArgs args);

    public class CardsView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
                propertyChanged: (b, viejo, nuevo) => ((CardsView)b).ItemDisappearing?.Invoke((CardsView)b, new ItemDisappearingEventArgs((int)viejo)));

        public event CardsViewItemDisappearingHandler ItemDisappearing;

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// A plain property here, so it cannot be bound or styled, while PanCardView backs it with
        /// ItemTemplateProperty.
        /// </summary>
        public DataTemplate ItemTemplate { get; set; }
    }

    public class CoverFlowView : CardsView
    {
    }
}

namespace PanCardView.EventArgs
{
    /// <summary>
    /// Carries only Index, while PanCardView's args also give the item and the interaction type.
    /// </summary>
    public class ItemDisappearingEventArgs : System.EventArgs
    {
        public ItemDisappearingEventArgs(int index) => Index = index;

        public int Index { get; }
    }
}

namespace PanCardView.Extensions
{
    public static class CardsViewExtensions
    {
        /// <summary>Position of item in the sequence, or -1 when it is absent.</summary>
        public static int FindIndex(this IEnumerable items, object item)
        {
            var i = 0;
            foreach (var actual in items)
            {
                if (Equals(actual, item))
                    return i;
                i++;
            }
            return -1;
        }
    }
}

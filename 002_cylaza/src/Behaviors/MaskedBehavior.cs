/*
 * Formats an Entry's text against a mask as the user types. Setting Mask records the index of each
 * non-'X' character. Each change that does not shorten the text is cut to the mask length, gets
 * missing literals inserted or misplaced slashes moved, and is written back with the cursor
 * restored.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using cylaza.Converters;


namespace cylaza.Behaviors
{
    public class MaskedBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Counter used within one TextChanged call: it starts as the number of '/' already typed,
        /// grows with each inserted literal, and is reset to 0 before the text is written back.
        /// </summary>
        public int cont = 0;
        private string _mask = "";
        private IDictionary<int, char> _positions;

        /// <summary>
        /// Setting the mask rebuilds the literal map, so "XX/XX/XXXX" gives {2:'/', 5:'/'}; a null
        /// or empty mask clears it and the handler then does nothing.
        /// </summary>
        public string Mask
        {
            get => _mask;
            set
            {
                _mask = value;
                SetPositions();
            }
        }


        protected override void OnAttachedTo(Entry entry)
        {

            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {

            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }




        private void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
                return;
            }

            var dictionary = new Dictionary<int, char>();

            for (var i = 0; i < Mask.Length; i++)
                if (Mask[i] != 'X')
                    dictionary.Add(i, Mask[i]);

            _positions = dictionary;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;

            int refPos = entry.CursorPosition;
            var text = entry.Text;

            var newLength = args.NewTextValue?.Length;
            var oldLen = args.OldTextValue?.Length;

            // Deletions pass through unformatted so literals can be erased; when either length is
            // null the comparison is false and formatting goes on.
            if (newLength < oldLen)
                return;

            if (string.IsNullOrWhiteSpace(text) || _positions == null)
                return;

            // Input longer than the mask is cut to the mask's length. Setting Text raises
            // TextChanged again.
            if (text.Length > _mask.Length)
            {
                entry.Text = text.Remove(_mask.Length);
                return;
            }

            for (int j = 0; j < text.Length; j++)
            {
                if (text.Substring(j, 1).Contains("/"))
                {
                    cont++;
                }
            }

            foreach (var position in _positions)
            {
                // With fewer than two slashes, each literal whose index the text reaches is
                // inserted if missing: "123" becomes "12/3", while index 5 is still out of reach.
                if (text.Length <= 10 && cont < 2)
                {

                    if (text.Length >= (position.Key + 1))
                    {
                        var val = position.Value.ToString();
                        if (text.Substring(position.Key, 1) != val)
                        {
                            text = text.Insert(position.Key, val);
                            cont++;
                        }

                    }
                }
                else if (cont == 2)
                {
                    var val = position.Value.ToString();
                    int indexOfChar = 0;

                    // With both slashes typed, the literal at index 2 is matched to the first '/'
                    // and any other to the last; a slash found elsewhere is removed and the
                    // literal inserted at its index.
                    if (position.Key == 2)
                    {
                        indexOfChar = text.IndexOf('/');
                    }
                    else
                    {
                        indexOfChar = text.LastIndexOf('/');
                    }

                    if (indexOfChar != position.Key)
                    {

                        text = text.Remove(indexOfChar, 1);
                        text = text.Insert(position.Key, val);
                    }
                }
            }

            cont = 0;
            entry.Text = text;
            entry.CursorPosition = refPos;
        }
    }
}

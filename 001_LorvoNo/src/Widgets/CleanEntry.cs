/*
 * An Entry subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace LorvoNo.Widgets
{
    public class CleanEntry : Entry
    {
        public CleanEntry()
        {
        }
    }
}

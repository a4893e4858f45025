/*
 * A routing effect that Xamarin.Forms resolves to a platform effect registered under the given id.
 */
using Xamarin.Forms;

namespace LorvoNo.Effects
{
    public class EntryLineColorEffect : RoutingEffect
    {
        /// <summary>
        /// The id must equal the resolution group name plus effect name used when the platform
        /// effect is registered.
        /// </summary>
        public EntryLineColorEffect() : base("LorvoNo.Effects.EntryLineColorEffect")
        {
        }

    }
}

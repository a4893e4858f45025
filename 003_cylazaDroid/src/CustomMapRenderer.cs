/*
 * Draws the shared CustomMap on Android's Google map. Markers come from the base renderer, and
 * only a CustomPin gets its own bitmap asset. After the map is ready, a tap on a marker's info
 * window is matched to a pin by position and passed to CustomMap.OnRuta.
 */
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using cylaza.Mapa;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;

[assembly: ExportRenderer(typeof(CustomMap), typeof(cylaza.Droid.CustomMapRenderer))]
namespace cylaza.Droid
{
    /// <summary>
    /// Draws each branch pin with its own icon, and asks for the route of a pin when its info
    /// window is tapped.
    /// </summary>
    public class CustomMapRenderer : MapRenderer
    {
        public CustomMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            NativeMap.InfoWindowClick += OnInfoWindowClick;
        }

        protected override MarkerOptions CreateMarker(Pin pin)
        {
            var marker = base.CreateMarker(pin);
            // A CustomPin whose Icon is "3" gets the asset pin3.png; any other pin keeps the
            // marker the base renderer built.
            if (pin is CustomPin customPin)
                marker.SetIcon(BitmapDescriptorFactory.FromAsset("pin" + customPin.Icon + ".png"));
            return marker;
        }

        void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            var customMap = (CustomMap)Element;
            // The pin must match the marker's latitude and longitude exactly, and the first such
            // pin wins. A tap with no matching pin, or a null pin list, does nothing.
            var customPin = customMap.CustomPins?.FirstOrDefault(p => p.Position.Latitude == e.Marker.Position.Latitude && p.Position.Longitude == e.Marker.Position.Longitude);
            if (customPin != null)
                customMap.OnRuta(customPin, "mapa");
        }
    }
}

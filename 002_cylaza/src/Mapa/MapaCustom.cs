/*
 * Map pin types that carry a branch with icon, link and info text: CustomPin extends the
 * Xamarin.Forms.Maps Pin, while CustomPinGoogle holds a Xamarin.Forms.GoogleMaps pin instead of
 * inheriting.
 */
using Xamarin.Forms.Maps;
using cylaza.Model;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace cylaza.Mapa
{
    public class CustomPin : Pin
    {
        public string Icon { get; set; }

        public string Url { get; set; }

        public string Info { get; set; }

        public Sucursal Sucursal { get; set; }
    }

    public class CustomPinGoogle
    {
        public string Icon { get; set; }

        public string Url { get; set; }

        public string Info { get; set; }

        public Sucursal Sucursal { get; set; }

        public Xamarin.Forms.GoogleMaps.Pin GooglePin { get; set; }
    }
}

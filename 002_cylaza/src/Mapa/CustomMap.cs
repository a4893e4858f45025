/*
 * Extends the Xamarin.Forms map with a CustomPins list and a Ruta event. The public OnRuta packs a
 * pin and an origen string into MapRutaEventArgs, and the protected overload raises Ruta with the
 * map as sender.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace cylaza.Mapa
{
    public class CustomMap : Xamarin.Forms.Maps.Map
    {
        public List<CustomPin> CustomPins { get; set; }
        public event EventHandler<MapRutaEventArgs> Ruta;
        public void OnRuta(CustomPin customPin, string origen)
        {
            OnRuta(new MapRutaEventArgs() { customPin = customPin, origen = origen });
        }
        protected virtual void OnRuta(MapRutaEventArgs e)
        {
            // Copying the delegate to a local first means that if the last subscriber leaves
            // between the null check and the call, the call still goes through the copied delegate
            // instead of a null one.
            EventHandler<MapRutaEventArgs> handler = Ruta;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    public class MapRutaEventArgs : EventArgs
    {
        public CustomPin customPin { get; set; }
        public string origen { get; set; }
    }
}

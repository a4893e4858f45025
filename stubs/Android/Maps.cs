// Stand-in for the Google Maps (Android.Gms.Maps) and Xamarin.Forms.Maps Android members the map
// renderer uses. Nothing is drawn: the map Google Maps hands over keeps its markers, and a host taps
// a marker's info window with ClickInfoWindow.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class GoogleMap : Java.Lang.Object
    {
        public List<Marker> Markers { get; } = new List<Marker>();

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options);
            Markers.Add(marker);
            return marker;
        }

        public void Clear() => Markers.Clear();

        /// <summary>The user taps the marker's info window.</summary>
        public void ClickInfoWindow(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) => Marker = marker;

            public Marker Marker { get; }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    /// <summary>An image for a marker: here only the name of the asset it comes from.</summary>
    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string asset) => Asset = asset;

        public string Asset { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromAsset(string assetName) => new BitmapDescriptor(assetName);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions options) => Options = options;

        MarkerOptions Options { get; }

        public LatLng Position => Options.Position;
        public BitmapDescriptor Icon => Options.Icon;
    }
}

namespace Xamarin.Forms.Maps.Android
{
    /// <summary>
    /// Once Google Maps hands it the map, each pin of the element becomes a marker, again whenever
    /// the pins change.
    /// </summary>
    public class MapRenderer : ViewRenderer<Map, global::Android.Views.View>, IOnMapReadyCallback
    {
        public MapRenderer(Context context) : base(context) { }

        protected GoogleMap NativeMap { get; private set; }

        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
        {
            NativeMap = googleMap;
            ((INotifyCollectionChanged)Element.Pins).CollectionChanged += (s, e) => AgregaMarcadores();
            OnMapReady(googleMap);
            AgregaMarcadores();
        }

        protected virtual void OnMapReady(GoogleMap map) { }

        protected virtual MarkerOptions CreateMarker(Pin pin) =>
            new MarkerOptions().SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));

        void AgregaMarcadores()
        {
            NativeMap.Clear();
            foreach (var pin in Element.Pins)
                NativeMap.AddMarker(CreateMarker(pin));
        }
    }
}

// Stand-in for Android.Gms.Maps (Play Services maps binding): a map that keeps markers, shapes and camera; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude;
        public double Longitude;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "lat/lng: ({0},{1})", Latitude, Longitude);
        public override bool Equals(object o) => o is LatLng l && l.Latitude == Latitude && l.Longitude == Longitude;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        public LatLng Center => new((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
        /// <summary>
        /// Contains checks each axis by plain comparison and Including grows by minimum and
        /// maximum, so bounds across the 180th meridian are not handled; the real LatLngBounds
        /// extends to the nearer side in longitude and allows a west edge greater than the east.
        /// </summary>
        public bool Contains(LatLng p) => p.Latitude >= Southwest.Latitude && p.Latitude <= Northeast.Latitude && p.Longitude >= Southwest.Longitude && p.Longitude <= Northeast.Longitude;
        public LatLngBounds Including(LatLng p) => new(new(Math.Min(p.Latitude, Southwest.Latitude), Math.Min(p.Longitude, Southwest.Longitude)), new(Math.Max(p.Latitude, Northeast.Latitude), Math.Max(p.Longitude, Northeast.Longitude)));
        public static Builder InvokeBuilder() => new Builder();
        public class Builder : Java.Lang.Object
        {
            LatLngBounds b;
            public Builder Include(LatLng p) { b = b == null ? new LatLngBounds(p, p) : b.Including(p); return this; }
            public LatLngBounds Build() => b ?? throw new InvalidOperationException("no included points");
        }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        public int ResourceId { get; init; }
        public Android.Graphics.Bitmap Bitmap { get; init; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int id) => new() { ResourceId = id };
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap b) => new() { Bitmap = b };
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public float ZIndex { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public MarkerOptions SetPosition(LatLng p) { Position = p; return this; }
        public MarkerOptions SetTitle(string t) { Title = t; return this; }
        public MarkerOptions SetSnippet(string s) { Snippet = s; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor i) { Icon = i; return this; }
        public MarkerOptions Anchor(float u, float v) => this;
    }

    public class Marker : Java.Lang.Object
    {
        internal GoogleMap Map;
        public string Id { get; internal set; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public BitmapDescriptor Icon { get; private set; }
        public Java.Lang.Object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public float ZIndex { get; set; }
        public bool IsInfoWindowShown => Map?.InfoWindow == this;
        public void SetIcon(BitmapDescriptor icon) => Icon = icon;
        public void ShowInfoWindow() { if (Map != null) Map.InfoWindow = this; }
        public void HideInfoWindow() { if (Map?.InfoWindow == this) Map.InfoWindow = null; }
        public void Remove() { Map?.Markers.Remove(this); HideInfoWindow(); }
        public override string ToString() => $"{Id} {Title} ({Position?.Latitude.ToString(CultureInfo.InvariantCulture)},{Position?.Longitude.ToString(CultureInfo.InvariantCulture)})";
    }

    public class PolylineOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> Points = new();
        internal float W = 10, Z;
        internal int C = unchecked((int)0xFF000000);
        internal bool Click;
        public PolylineOptions Add(LatLng p) { Points.Add(p); return this; }
        public PolylineOptions InvokeWidth(float w) { W = w; return this; }
        public PolylineOptions InvokeColor(int c) { C = c; return this; }
        public PolylineOptions InvokeZIndex(float z) { Z = z; return this; }
    }

    public class Polyline : Java.Lang.Object
    {
        internal GoogleMap Map;
        public string Id { get; internal set; }
        public IList<LatLng> Points { get; set; }
        public float Width { get; set; }
        public int Color { get; set; }
        public float ZIndex { get; set; }
        public bool Clickable { get; set; }
        public void Remove() => Map?.Polylines.Remove(this);
    }

    public class PolygonOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> Points = new();
        internal int Fill;
        internal float StrokeW;
        public PolygonOptions Add(LatLng p) { Points.Add(p); return this; }
        public PolygonOptions InvokeFillColor(int c) { Fill = c; return this; }
        public PolygonOptions InvokeStrokeWidth(float w) { StrokeW = w; return this; }
        public PolygonOptions InvokeZIndex(float z) => this;
    }

    public class Polygon : Java.Lang.Object
    {
        internal GoogleMap Map;
        public string Id { get; internal set; }
        public IList<LatLng> Points { get; set; }
        public int FillColor { get; set; }
        public bool Clickable { get; set; }
        public Java.Lang.Object Tag { get; set; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
    }

    public class VisibleRegion : Java.Lang.Object
    {
        public VisibleRegion(LatLngBounds b) { LatLngBounds = b; }
        public LatLngBounds LatLngBounds { get; }
    }

    public class MapStyleOptions : Java.Lang.Object
    {
        public MapStyleOptions(string json) { Json = json; }
        public string Json { get; }
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback { void OnMapReady(GoogleMap googleMap); }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; } = true;
        public bool MapToolbarEnabled { get; set; } = true;
    }

    public class Projection : Java.Lang.Object
    {
        readonly GoogleMap map;
        internal Projection(GoogleMap m) { map = m; }
        /// <summary>The area the camera shows on a phone screen (about 2^-zoom of the world's width).</summary>
        public VisibleRegion VisibleRegion
        {
            get
            {
                var c = map.CameraPosition;
                // The region depends only on zoom and latitude, not on a map view's size as in the
                // real projection; at zoom 12 it is 360 / 4096 × 1.2 ≈ 0.105 degrees wide.
                double w = 360 / Math.Pow(2, c.Zoom) * 1.2, h = w * 1.6 * Math.Cos(c.Target.Latitude * Math.PI / 180);
                return new VisibleRegion(new LatLngBounds(new LatLng(c.Target.Latitude - h / 2, c.Target.Longitude - w / 2), new LatLng(c.Target.Latitude + h / 2, c.Target.Longitude + w / 2)));
            }
        }
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal Func<CameraPosition, CameraPosition> Apply;
    }

    public static class CameraUpdateFactory
    {
        static CameraUpdate U(Func<CameraPosition, CameraPosition> f) => new() { Apply = f };
        public static CameraUpdate NewLatLng(LatLng p) => U(c => new CameraPosition(p, c.Zoom, 0, 0));
        public static CameraUpdate NewLatLngZoom(LatLng p, float zoom) => U(c => new CameraPosition(p, zoom, 0, 0));
        public static CameraUpdate ZoomTo(float zoom) => U(c => new CameraPosition(c.Target, zoom, 0, 0));
        public static CameraUpdate NewLatLngBounds(LatLngBounds b, int padding) => U(c =>
        {
            // Padding and view size are ignored: zoom is log2(360 / span), at most 21, or 16 for a
            // single point; a box 0.1 degrees wide and 0.1 high gives log2(3600) ≈ 11.8. The real
            // update fits the box inside the padded view.
            double span = Math.Max(b.Northeast.Longitude - b.Southwest.Longitude, (b.Northeast.Latitude - b.Southwest.Latitude) / 1.6);
            return new CameraPosition(b.Center, span <= 0 ? 16 : (float)Math.Min(21, Math.Log(360 / span, 2)), 0, 0);
        });
    }

    public class GoogleMapOptions : Java.Lang.Object
    {
        public GoogleMapOptions InvokeZoomControlsEnabled(bool e) => this;
        public GoogleMapOptions InvokeCompassEnabled(bool e) => this;
        public GoogleMapOptions InvokeMapType(int t) => this;
    }

    /// <summary>The map keeps what the app puts on it; the shell can tap a marker, its info window or the map.</summary>
    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        int next;
        public readonly List<Marker> Markers = new();
        public readonly List<Polyline> Polylines = new();
        public readonly List<Polygon> Polygons = new();
        public Marker InfoWindow { get; internal set; }
        public CameraPosition CameraPosition { get; private set; } = new(new LatLng(Device.Latitude, Device.Longitude), 12, 0, 0);
        public UiSettings UiSettings { get; } = new UiSettings();
        public Projection Projection => new(this);
        public bool MyLocationEnabled { get; set; }
        public int MapType { get; set; } = MapTypeNormal;
        public MapStyleOptions Style { get; private set; }

        public Marker AddMarker(MarkerOptions o)
        {
            var m = new Marker { Map = this, Id = "m" + next++, Position = o.Position, Title = o.Title, Snippet = o.Snippet, ZIndex = o.ZIndex, Visible = o.IsVisible };
            m.SetIcon(o.Icon);
            Markers.Add(m);
            return m;
        }
        public Polyline AddPolyline(PolylineOptions o)
        {
            var p = new Polyline { Map = this, Id = "pl" + next++, Points = o.Points.ToList(), Width = o.W, Color = o.C, ZIndex = o.Z, Clickable = o.Click };
            Polylines.Add(p);
            return p;
        }
        public Polygon AddPolygon(PolygonOptions o)
        {
            var p = new Polygon { Map = this, Id = "pg" + next++, Points = o.Points.ToList(), FillColor = o.Fill };
            Polygons.Add(p);
            return p;
        }

        public void MoveCamera(CameraUpdate u) { CameraPosition = u.Apply(CameraPosition); CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition)); CameraIdle?.Invoke(this, EventArgs.Empty); }
        public void AnimateCamera(CameraUpdate u) => MoveCamera(u);
        /// <summary>
        /// The camera jumps and OnFinish runs before the call returns, whatever durationMs is; the
        /// real map animates for the duration and calls back afterwards.
        /// </summary>
        public void AnimateCamera(CameraUpdate u, int durationMs, ICancelableCallback callback) { MoveCamera(u); callback?.OnFinish(); }
        /// <summary>
        /// Padding is dropped, so it moves neither the camera centre nor the controls as on the
        /// real map.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        /// <summary>
        /// Any style is kept and true returned, even JSON the real map would reject with false.
        /// </summary>
        public bool SetMapStyle(MapStyleOptions style) { Style = style; return true; }
        IOnMarkerClickListener markerListener;

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<CameraChangeEventArgs> CameraChange;
        public event EventHandler CameraIdle;

        /// <summary>A tap on a marker: the app's handler, else the info window opens and the camera centres.</summary>
        public void TapMarker(Marker m)
        {
            var e = new MarkerClickEventArgs(false, m);
            MarkerClick?.Invoke(this, e);
            bool handled = e.Handled || (markerListener?.OnMarkerClick(m) ?? false);
            // With a MarkerClick handler that leaves Handled false, only the info window opens and
            // the camera stays; the real map also centres on the marker then.
            if (!handled && MarkerClick == null) { m.ShowInfoWindow(); MoveCamera(CameraUpdateFactory.NewLatLng(m.Position)); }
            else if (!e.Handled && MarkerClick != null) m.ShowInfoWindow();
        }
        public void TapInfoWindow(Marker m) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(m));

        public interface IOnMarkerClickListener { bool OnMarkerClick(Marker m); }
        public interface ICancelableCallback { void OnFinish(); }
        public class MarkerClickEventArgs : EventArgs { public MarkerClickEventArgs(bool handled, Marker m) { Handled = handled; Marker = m; } public bool Handled { get; set; } public Marker Marker { get; } }
        /// <summary>
        /// Point is never set, so it is null; the real arguments carry the tapped place.
        /// </summary>
        public class MapClickEventArgs : EventArgs { public LatLng Point { get; } }
        public class InfoWindowClickEventArgs : EventArgs { public InfoWindowClickEventArgs(Marker m) { Marker = m; } public Marker Marker { get; } }
        public class CameraChangeEventArgs : EventArgs { public CameraChangeEventArgs(CameraPosition p) { Position = p; } public CameraPosition Position { get; } }
    }

    /// <summary>The map fragment: its view is the map's frame with the location button; GetMapAsync hands the map over on the main thread.</summary>
    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        public GoogleMap Map { get; } = new GoogleMap();
        public static SupportMapFragment NewInstance(GoogleMapOptions options) => new();
        readonly List<IOnMapReadyCallback> waiting = new();
        /// <summary>The map is handed over once the fragment's view exists (never, if it is removed first).</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (View != null) Device.Post(() => { if (IsAdded) callback.OnMapReady(Map); });
            else waiting.Add(callback);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            foreach (var c in waiting.ToArray()) Device.Post(() => { if (IsAdded) c.OnMapReady(Map); });
            waiting.Clear();
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var frame = new FrameLayout(Activity);
            var controls = new RelativeLayout(Activity);
            controls.AddView(new View(Activity) { Id = 1 });
            controls.AddView(new ImageView(Activity) { Id = 2 });
            frame.AddView(controls);
            return frame;
        }
    }
}

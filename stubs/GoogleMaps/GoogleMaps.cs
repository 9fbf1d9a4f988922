// Stand-in for the Google Maps Android API v2 (Android.Gms.Maps): the map view, its markers and camera; the host prints the markers and raises their clicks.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Util;

namespace Android.Gms.Maps
{
	public partial class MapView : Android.Views.View
	{
		public MapView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Map = new GoogleMap();
		}

		public GoogleMap Map { get; private set; }

		public void OnCreate(Bundle savedInstanceState) { }
	}

	public sealed partial class GoogleMap : Java.Lang.Object
	{
		readonly List<Marker> markers = new List<Marker>();

		public bool MyLocationEnabled { get; set; }

		/// <summary>Stand-in: the markers shown, and where the camera was moved to (null before any move).</summary>
		public IList<Marker> Markers { get { return markers.AsReadOnly(); } }
		public LatLng CameraTarget { get; private set; }

		public event EventHandler<MarkerClickEventArgs> MarkerClick;
		public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

		public Marker AddMarker(MarkerOptions options)
		{
			// The marker is made even when the options have no position, whereas Google Maps
			// throws for missing position.
			var marker = new Marker(options.Position, options.Title);
			markers.Add(marker);
			return marker;
		}

		public void Clear()
		{
			markers.Clear();
		}

		public void MoveCamera(CameraUpdate update)
		{
			CameraTarget = update.Target;
		}

		/// <summary>Stand-in: a tap on the marker.</summary>
		public void ClickMarker(Marker marker)
		{
			var handler = MarkerClick;
			if (handler != null)
				handler(this, new MarkerClickEventArgs(marker));
		}

		/// <summary>Stand-in: a tap on the marker's info window.</summary>
		public void ClickInfoWindow(Marker marker)
		{
			var handler = InfoWindowClick;
			if (handler != null)
				handler(this, new InfoWindowClickEventArgs(marker));
		}

		public partial class MarkerClickEventArgs : EventArgs
		{
			public MarkerClickEventArgs(Marker marker)
			{
				Marker = marker;
			}

			public Marker Marker { get; private set; }
		}

		public partial class InfoWindowClickEventArgs : EventArgs
		{
			public InfoWindowClickEventArgs(Marker marker)
			{
				Marker = marker;
			}

			public Marker Marker { get; private set; }
		}
	}

	public static partial class CameraUpdateFactory
	{
		public static CameraUpdate NewLatLng(LatLng latLng)
		{
			return new CameraUpdate(latLng);
		}
	}

	public sealed partial class CameraUpdate : Java.Lang.Object
	{
		internal CameraUpdate(LatLng target)
		{
			Target = target;
		}

		internal LatLng Target { get; private set; }
	}
}

namespace Android.Gms.Maps.Model
{
	public sealed partial class LatLng : Java.Lang.Object
	{
		public readonly double Latitude;
		public readonly double Longitude;

		/// <summary>
		/// Both values are kept as given, whereas Google Maps clamps latitude to ±90 and wraps
		/// longitude into −180 to 180.
		/// </summary>
		public LatLng(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}", Latitude, Longitude);
		}
	}

	public sealed partial class MarkerOptions : Java.Lang.Object
	{
		internal LatLng Position { get; private set; }
		internal string Title { get; private set; }

		public MarkerOptions SetPosition(LatLng position)
		{
			Position = position;
			return this;
		}

		public MarkerOptions SetTitle(string title)
		{
			Title = title;
			return this;
		}
	}

	public sealed partial class Marker : Java.Lang.Object
	{
		internal Marker(LatLng position, string title)
		{
			Position = position;
			Title = title;
		}

		public LatLng Position { get; private set; }
		public string Title { get; private set; }

		public override string ToString()
		{
			return Title + " (" + Position + ")";
		}
	}
}

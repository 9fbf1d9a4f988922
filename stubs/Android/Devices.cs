// Android platform stand-in: Bluetooth (bonded devices from a setting, sockets over TCP), location (fixes pushed in), connectivity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Bluetooth
{
	public sealed partial class BluetoothAdapter : Java.Lang.Object
	{
		static readonly BluetoothAdapter instance = new BluetoothAdapter();

		public static BluetoothAdapter DefaultAdapter { get { return instance; } }

		/// <summary>
		/// Both flags are fixed in this stub: the adapter always reads as on and never as
		/// discovering. On Android, IsEnabled follows the radio's state and IsDiscovering is true
		/// while a scan runs.
		/// </summary>
		public bool IsEnabled { get { return true; } }
		public bool IsDiscovering { get { return false; } }

		/// <summary>From StandIn.Bluetooth: "Name=host:port" separated by ';'.</summary>
		public ICollection<BluetoothDevice> BondedDevices {
			get {
				return StandIn.Bluetooth.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(d => d.Split('=')).Select(d => new BluetoothDevice(d[0].Trim(), d[1].Trim())).ToList();
			}
		}

		/// <summary>Finds no other device: discovery starts and ends at once.</summary>
		public bool StartDiscovery()
		{
			// No ACTION_DISCOVERY_STARTED or ACTION_DISCOVERY_FINISHED broadcast is sent here,
			// unlike Android, which sends both around an asynchronous scan.
			return true;
		}

		public bool CancelDiscovery()
		{
			return true;
		}
	}

	public sealed partial class BluetoothDevice : Java.Lang.Object
	{
		public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";

		internal BluetoothDevice(string name, string address)
		{
			Name = name;
			Address = address;
		}

		public string Name { get; private set; }
		/// <summary>host:port of the TCP endpoint.</summary>
		public string Address { get; private set; }

		/// <summary>Java's hidden createRfcommSocket(int), reached through JNIEnv.</summary>
		BluetoothSocket CreateRfcommSocket(int channel)
		{
			// The channel argument is ignored here, while on Android it picks the RFCOMM channel
			// to connect to.
			return new BluetoothSocket(this);
		}
	}

	/// <summary>
	/// A TCP connection to the device's host:port. Stream errors, end of stream and use after Close are
	/// Java.IO.IOException; when a connected link ends the ACL_DISCONNECTED broadcast is sent: at once on
	/// Close, and for a link the device ended, as the system sends it, once the thread that met the
	/// failure has handled it (that thread has ended, or two seconds have passed).
	/// </summary>
	public sealed partial class BluetoothSocket : Java.Lang.Object
	{
		readonly BluetoothDevice device;
		TcpClient client;
		Stream inputStream, outputStream;
		bool linkEnded;

		internal BluetoothSocket(BluetoothDevice device)
		{
			this.device = device;
		}

		public void Connect()
		{
			var parts = device.Address.Split(':');
			var tcp = new TcpClient();
			try {
				tcp.Connect(parts[0], int.Parse(parts[1]));
			} catch (Exception e) {
				tcp.Close();
				throw new Java.IO.IOException(e.Message, e);
			}
			client = tcp;
			var network = client.GetStream();
			inputStream = new SocketStream(this, network);
			outputStream = new SocketStream(this, network);
		}

		public Stream InputStream { get { return Connected(inputStream); } }
		public Stream OutputStream { get { return Connected(outputStream); } }

		Stream Connected(Stream stream)
		{
			if (stream == null)
				throw new Java.IO.IOException("socket not connected");
			return stream;
		}

		public void Close()
		{
			if (client != null)
				client.Close();
			LinkEnded();
		}

		internal void LinkEnded()
		{
			lock (this) {
				if (linkEnded || client == null)
					return;
				linkEnded = true;
			}
			// The intent carries no EXTRA_DEVICE extra, unlike Android, whose ACL_DISCONNECTED
			// broadcast names the device that went away.
			Application.Context.SendBroadcast(new Intent(BluetoothDevice.ActionAclDisconnected));
		}

		partial class SocketStream : Stream
		{
			readonly BluetoothSocket socket;
			readonly NetworkStream network;

			internal SocketStream(BluetoothSocket socket, NetworkStream network)
			{
				this.socket = socket;
				this.network = network;
			}

			Java.IO.IOException Failure(Exception e)
			{
				var failing = Thread.CurrentThread;
				new Thread(() => {
					failing.Join(2000);
					socket.LinkEnded();
				}) { IsBackground = true }.Start();
				return new Java.IO.IOException(e == null ? "bt socket closed" : e.Message, e);
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int read;
				try {
					read = network.Read(buffer, offset, count);
				} catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidOperationException) {
					throw Failure(e);
				}
				if (read == 0 && count > 0)
					throw Failure(null);
				return read;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				try {
					network.Write(buffer, offset, count);
				} catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidOperationException) {
					throw Failure(e);
				}
			}

			public override void Close()
			{
				socket.Close();
				base.Close();
			}

			public override bool CanRead { get { return true; } }
			public override bool CanSeek { get { return false; } }
			public override bool CanWrite { get { return true; } }
			public override long Length { get { throw new NotSupportedException(); } }
			public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
			public override void Flush() { }
			public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
			public override void SetLength(long value) { throw new NotSupportedException(); }
		}
	}
}

namespace Android.Net
{
	public sealed partial class ConnectivityManager : Java.Lang.Object
	{
		internal static readonly ConnectivityManager Instance = new ConnectivityManager();

		/// <summary>Connected unless StandIn.NetworkConnected is false (then no active network: null).</summary>
		public NetworkInfo ActiveNetworkInfo { get { return StandIn.NetworkConnected ? new NetworkInfo() : null; } }
	}

	public sealed partial class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected { get { return true; } }
	}

	public sealed partial class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return text;
		}
	}
}

namespace Android.Locations
{
	public enum Accuracy
	{
		NoRequirement = 0,
	}

	public enum Power
	{
		NoRequirement = 0,
	}

	public enum Availability
	{
	}

	public sealed partial class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	public partial class Location : Java.Lang.Object
	{
		public Location(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public partial interface ILocationListener : IJavaObject
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	/// <summary>The phone's one provider is GPS; fixes come from DeliverFix (host and tests).</summary>
	public partial class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";

		internal static readonly LocationManager Instance = new LocationManager();
		static readonly List<ILocationListener> listeners = new List<ILocationListener>();

		public string GetBestProvider(Criteria criteria, bool enabledOnly)
		{
			// Criteria and enabledOnly are ignored and "gps" is always returned, while Android
			// chooses among its providers and may return null when none fits.
			return GpsProvider;
		}

		/// <summary>
		/// Provider, minTime and minDistance are ignored, so DeliverFix posts every fix to each
		/// listener, unlike Android, which throttles updates by time and distance.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (listeners)
				listeners.Add(listener);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (listeners)
				listeners.RemoveAll(l => l == listener);
		}

		/// <summary>Stand-in: a GPS fix, posted to the listeners on the UI thread.</summary>
		public static void DeliverFix(double latitude, double longitude)
		{
			var location = new Location(GpsProvider) {
				Latitude = latitude,
				Longitude = longitude,
			};
			List<ILocationListener> matching;
			lock (listeners) {
				matching = listeners.ToList();
			}
			foreach (var listener in matching)
				UiThread.Post(() => listener.OnLocationChanged(location));
		}

		internal static void Reset()
		{
			lock (listeners) {
				listeners.Clear();
			}
		}
	}
}

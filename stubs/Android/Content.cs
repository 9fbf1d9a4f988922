// Android platform stand-in: Android.Content (Context, intents, broadcasts, shared preferences), Android.OS, Android.Text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.OS;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
	}

	public partial class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";
		public const string NotificationService = "notification";
		public const string WindowService = "window";

		static readonly List<Tuple<BroadcastReceiver, IntentFilter, Context>> receivers = new List<Tuple<BroadcastReceiver, IntentFilter, Context>>();
		static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();

		public virtual Resources Resources { get { return Resources.Instance; } }
		public virtual AssetManager Assets { get { return AssetManager.Instance; } }
		public virtual Java.IO.File FilesDir { get { return new Java.IO.File(StandIn.FilesFolder); } }
		public virtual Context ApplicationContext { get { return Application.Context; } }

		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			return SharedPreferences.Get(Path.Combine(StandIn.Folder("shared_prefs"), name + ".xml"));
		}

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			switch (name) {
			case WindowService: return Android.Views.WindowManager.Instance;
			case LayoutInflaterService: return Android.Views.LayoutInflater.From(this);
			case ConnectivityService: return Android.Net.ConnectivityManager.Instance;
			case LocationService: return Android.Locations.LocationManager.Instance;
			case NotificationService: return NotificationManager.Instance;
			}
			return null;
		}

		public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
		{
			var values = new string[attrs.Length];
			for (int i = 0; i < attrs.Length; i++) {
				var name = ResourceTable.NameOf("Attribute", attrs[i]);
				values[i] = name == null || set == null ? null : ((AttributeSet)set).Custom(name);
			}
			return new TypedArray(values);
		}

		/// <summary>Creates the service on first start, then hands it the intent.</summary>
		public virtual void StartService(Intent service)
		{
			UiThread.Post(() => {
				Service instance;
				lock (services) {
					if (!services.TryGetValue(service.ComponentType, out instance))
						services[service.ComponentType] = instance = (Service)Activator.CreateInstance(service.ComponentType);
				}
				Screen.Write("service: " + service.ComponentType.Name + (service.Action != null ? " " + service.Action : ""));
				instance.Start(service);
			});
		}

		/// <summary>
		/// Always null in this stub; Android returns the current sticky broadcast that matches the
		/// filter, when there is one.
		/// </summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers)
				receivers.Add(Tuple.Create(receiver, filter, this));
			return null;
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (receivers)
				receivers.RemoveAll(r => r.Item1 == receiver);
		}

		/// <summary>Delivers the intent on the UI thread to every registered receiver whose filter has its action, and to the declared ones.</summary>
		public virtual void SendBroadcast(Intent intent)
		{
			List<Tuple<BroadcastReceiver, IntentFilter, Context>> matching;
			lock (receivers)
				matching = receivers.Where(r => r.Item2.HasAction(intent.Action)).ToList();
			matching.AddRange(DeclaredReceivers(intent));
			foreach (var r in matching)
				UiThread.Post(() => r.Item1.OnReceive(r.Item3, intent));
		}

		internal static void ResetReceivers()
		{
			lock (receivers)
				receivers.Clear();
		}
	}

	public partial class ContextWrapper : Context
	{
	}

	public partial class Intent : Java.Lang.Object
	{
		public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

		Bundle extras;

		public Intent() { }

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		/// <summary>The class the intent names (activity, service).</summary>
		internal Type ComponentType { get; private set; }

		public string Action { get; set; }

		/// <summary>A copy of the extras, or null when there are none.</summary>
		public Bundle Extras { get { return extras == null ? null : new Bundle(extras); } }

		Intent Put(string name, object value)
		{
			if (extras == null)
				extras = new Bundle();
			extras.Put(name, value);
			return this;
		}

		public Intent PutExtra(string name, int value) { return Put(name, value); }
		public Intent PutExtra(string name, float value) { return Put(name, value); }
		public Intent PutExtra(string name, string value) { return Put(name, value); }

		public bool HasExtra(string name) { return extras != null && extras.ContainsKey(name); }
		public int GetIntExtra(string name, int defaultValue) { return extras == null ? defaultValue : extras.GetInt(name, defaultValue); }
		public float GetFloatExtra(string name, float defaultValue) { return extras == null ? defaultValue : extras.GetFloat(name, defaultValue); }
		public string GetStringExtra(string name) { return extras == null ? null : extras.GetString(name); }
	}

	public partial class IntentFilter : Java.Lang.Object
	{
		readonly string action;

		public IntentFilter(string action)
		{
			this.action = action;
		}

		public bool HasAction(string action)
		{
			return this.action == action;
		}
	}

	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public partial class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	public partial interface ISharedPreferences
	{
		bool Contains(string key);
		ISharedPreferencesEditor Edit();
		bool GetBoolean(string key, bool defValue);
		float GetFloat(string key, float defValue);
		int GetInt(string key, int defValue);
		string GetString(string key, string defValue);
	}

	public partial interface ISharedPreferencesEditor
	{
		bool Commit();
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
	}

	/// <summary>One preferences file (DataFolder/shared_prefs/&lt;name&gt;.xml, Android's own map format), one object per file.</summary>
	internal partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();
		readonly string path;
		readonly Dictionary<string, object> map = new Dictionary<string, object>();

		SharedPreferences(string path)
		{
			this.path = path;
			if (!File.Exists(path))
				return;
			// Only string, int, float and boolean elements are read; long and set elements, which
			// Android writes too, are skipped here.
			foreach (var e in XDocument.Load(path).Root.Elements()) {
				var key = (string)e.Attribute("name");
				var value = (string)e.Attribute("value");
				switch (e.Name.LocalName) {
				case "string": map[key] = e.Value; break;
				case "int": map[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
				case "float": map[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
				case "boolean": map[key] = bool.Parse(value); break;
				}
			}
		}

		internal static SharedPreferences Get(string path)
		{
			lock (opened) {
				SharedPreferences preferences;
				if (!opened.TryGetValue(path, out preferences))
					opened[path] = preferences = new SharedPreferences(path);
				return preferences;
			}
		}

		T Get<T>(string key, T defValue)
		{
			lock (map) {
				object value;
				return map.TryGetValue(key, out value) ? (T)value : defValue;
			}
		}

		public bool Contains(string key) { lock (map) return map.ContainsKey(key); }
		public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
		public float GetFloat(string key, float defValue) { return Get(key, defValue); }
		public int GetInt(string key, int defValue) { return Get(key, defValue); }
		public string GetString(string key, string defValue) { return Get(key, defValue); }

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		bool Write(Dictionary<string, object> changes, HashSet<string> removed)
		{
			lock (map) {
				foreach (var key in removed)
					map.Remove(key);
				foreach (var change in changes)
					map[change.Key] = change.Value;
				var root = new XElement("map");
				foreach (var entry in map) {
					var kind = entry.Value is string ? "string" : entry.Value is int ? "int" : entry.Value is float ? "float" : "boolean";
					var e = new XElement(kind, new XAttribute("name", entry.Key));
					if (entry.Value is string)
						e.Value = (string)entry.Value;
					else
						e.Add(new XAttribute("value", entry.Value is bool ? entry.Value.ToString().ToLowerInvariant() : Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
					root.Add(e);
				}
				new XDocument(root).Save(path);
				// True on every return in this stub; a failed save throws out of Commit, while
				// Android's Commit returns false.
				return true;
			}
		}

		partial class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences preferences;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();
			readonly HashSet<string> removed = new HashSet<string>();

			internal Editor(SharedPreferences preferences)
			{
				this.preferences = preferences;
			}

			ISharedPreferencesEditor Put(string key, object value)
			{
				if (value == null) {
					removed.Add(key);
					changes.Remove(key);
				} else {
					changes[key] = value;
				}
				return this;
			}

			public bool Commit() { return preferences.Write(changes, removed); }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
			public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
			public ISharedPreferencesEditor Remove(string key) { return Put(key, null); }
		}
	}

	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
	}

	public partial class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; private set; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		KeyboardHidden = 32,
		Orientation = 128,
	}
}

namespace Android.OS
{
	public sealed partial class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> map;

		public Bundle()
		{
			map = new Dictionary<string, object>();
		}

		public Bundle(Bundle b)
		{
			map = new Dictionary<string, object>(b.map);
		}

		internal void Put(string key, object value) { map[key] = value; }

		T Get<T>(string key, T defaultValue)
		{
			object value;
			return map.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public bool ContainsKey(string key) { return map.ContainsKey(key); }
		public Java.Lang.Object Get(string key) { object value; return Java.Lang.Boxed.Box(map.TryGetValue(key, out value) ? value : null); }
		public int GetInt(string key) { return Get(key, 0); }
		public int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public string GetString(string key) { return Get<string>(key, null); }
	}

	public partial class Environment : Java.Lang.Object
	{
		/// <summary>DataFolder/sdcard.</summary>
		public static Java.IO.File ExternalStorageDirectory { get { return new Java.IO.File(StandIn.ExternalStorageFolder); } }
	}
}

namespace Android.Text
{
	/// <summary>Named by no caller: RegisterActivity's "using Android.Text;" needs the namespace.</summary>
	[Flags]
	public enum InputTypes
	{
	}
}

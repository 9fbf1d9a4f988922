// Android platform stand-in: what push and boot need: the receivers the app declares, Intent.SetClass, notifications tapped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Runtime;

namespace Android.Content
{
	public partial class Context
	{
		static readonly XNamespace android = ResourceTable.AndroidNamespace;

		/// <summary>
		/// The receivers the app declares for the intent's action, a new object each as Android makes for each
		/// broadcast: the &lt;receiver&gt; entries of Properties/AndroidManifest.xml (android:name: the class's
		/// full name, namespace in lower case) and the classes with [BroadcastReceiver] and [IntentFilter].
		/// </summary>
		static IEnumerable<Tuple<BroadcastReceiver, IntentFilter, Context>> DeclaredReceivers(Intent intent)
		{
			var manifest = Path.Combine(StandIn.AppFolder, "Properties", "AndroidManifest.xml");
			var names = !File.Exists(manifest) ? new List<string>() : XDocument.Load(manifest).Descendants("receiver")
				.Where(r => r.Descendants("action").Any(a => (string)a.Attribute(android + "name") == intent.Action))
				.Select(r => (string)r.Attribute(android + "name")).ToList();
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android"))
				.SelectMany(a => a.GetTypes())
				.Where(t => names.Any(n => string.Equals(n, t.FullName, StringComparison.OrdinalIgnoreCase))
					|| t.IsDefined(typeof(BroadcastReceiverAttribute), false) && t.GetCustomAttributes(typeof(IntentFilterAttribute), false)
						.Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
				.Select(t => Tuple.Create((BroadcastReceiver)Activator.CreateInstance(t), (IntentFilter)null, Application.Context)).ToList();
		}
	}

	public partial class Intent
	{
		public Intent SetClass(Context packageContext, Type type)
		{
			ComponentType = type;
			return this;
		}
	}
}

namespace Android.App
{
	public partial class NotificationManager
	{
		static readonly List<Tuple<int, Notification>> showing = new List<Tuple<int, Notification>>();

		/// <summary>A new notification replaces the one showing with its id.</summary>
		static void Show(int id, Notification notification)
		{
			lock (showing) {
				showing.RemoveAll(n => n.Item1 == id);
				showing.Add(Tuple.Create(id, notification));
			}
		}

		/// <summary>Stand-in: a tap on the latest notification showing: its intent starts its activity; AutoCancel clears it.</summary>
		public static void Tap()
		{
			Tuple<int, Notification> latest;
			lock (showing) {
				latest = showing.LastOrDefault();
				if (latest == null)
					throw new InvalidOperationException("no notification is showing");
				if ((latest.Item2.Flags & NotificationFlags.AutoCancel) != 0)
					showing.Remove(latest);
			}
			UiThread.Invoke(() => Activity.StartNow(null, latest.Item2.ContentIntent.Intent, -1));
		}
	}
}

// Android platform stand-in: the host-facing side (settings, the one UI thread, the screen record and activity stack).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;

namespace Android.Runtime
{
	/// <summary>
	/// Settings of the stand-in. Each reads its LANRARIO_* environment variable unless a test or the host
	/// sets it in-process first.
	/// </summary>
	public static partial class StandIn
	{
		static string dataFolder, appFolder, bluetooth;

		/// <summary>LANRARIO_DATA: holds shared_prefs/, files/ (FilesDir) and sdcard/ (external storage).</summary>
		public static string DataFolder {
			get { return dataFolder ?? Environment.GetEnvironmentVariable("LANRARIO_DATA") ?? Path.Combine(Path.GetTempPath(), "LanraRio"); }
			set { dataFolder = value; }
		}

		/// <summary>LANRARIO_APP: the folder LanraRio (Resources/, Assets/); default found by walking up from the running assembly.</summary>
		public static string AppFolder {
			get { return appFolder ?? Environment.GetEnvironmentVariable("LANRARIO_APP") ?? (appFolder = FindAppFolder()); }
			set { appFolder = value; }
		}

		/// <summary>LANRARIO_BLUETOOTH: bonded devices, "Name=127.0.0.1:port" separated by ';'.</summary>
		public static string Bluetooth {
			get { return bluetooth ?? Environment.GetEnvironmentVariable("LANRARIO_BLUETOOTH") ?? ""; }
			set { bluetooth = value; }
		}

		/// <summary>False leaves the phone without an active network.</summary>
		public static bool NetworkConnected = true;

		public static string FilesFolder { get { return Folder("files"); } }
		public static string ExternalStorageFolder { get { return Folder("sdcard"); } }

		internal static string Folder(string name)
		{
			var path = Path.Combine(DataFolder, name);
			Directory.CreateDirectory(path);
			return path;
		}

		static string FindAppFolder()
		{
			for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent) {
				var candidate = Path.Combine(dir.FullName, "LanraRio");
				if (Directory.Exists(Path.Combine(candidate, "Resources")))
					return candidate;
			}
			return "LanraRio";
		}
	}

	/// <summary>
	/// The one UI thread: a dedicated thread that runs posted actions in order. RunOnUiThread, lifecycle
	/// calls, broadcasts and location fixes go through it; the host and tests drive views with Invoke.
	/// </summary>
	public static partial class UiThread
	{
		static readonly object gate = new object();
		static readonly Queue<Action> queue = new Queue<Action>();
		static Thread thread;
		static bool busy;

		/// <summary>Exceptions thrown by posted actions (Invoke rethrows its own to the caller instead).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static bool IsCurrent { get { return Thread.CurrentThread == thread; } }

		public static void Post(Action action)
		{
			lock (gate) {
				if (thread == null) {
					thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
					thread.Start();
				}
				queue.Enqueue(action);
				Monitor.PulseAll(gate);
			}
		}

		/// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
		public static void Invoke(Action action)
		{
			if (IsCurrent) {
				action();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim()) {
				Post(() => {
					try {
						action();
					} catch (Exception e) {
						error = e;
					} finally {
						done.Set();
					}
				});
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		public static T Invoke<T>(Func<T> function)
		{
			T result = default(T);
			Invoke(() => { result = function(); });
			return result;
		}

		/// <summary>Waits until nothing is queued or running; false when the timeout passes first.</summary>
		public static bool WaitIdle(int millisecondsTimeout = Timeout.Infinite)
		{
			if (IsCurrent)
				return false;
			var deadline = DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
			lock (gate) {
				while (busy || queue.Count > 0) {
					if (millisecondsTimeout == Timeout.Infinite) {
						Monitor.Wait(gate);
						continue;
					}
					var left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
					if (left <= 0)
						return false;
					Monitor.Wait(gate, left);
				}
				return true;
			}
		}

		static void Loop()
		{
			while (true) {
				Action action;
				lock (gate) {
					busy = false;
					while (queue.Count == 0) {
						Monitor.PulseAll(gate);
						Monitor.Wait(gate);
					}
					action = queue.Dequeue();
					busy = true;
				}
				try {
					action();
				} catch (Exception e) {
					lock (Errors)
						Errors.Add(e);
					Screen.Write("error: " + e);
				}
			}
		}
	}

	/// <summary>
	/// What the user sees: the activity stack, the dialogs showing, the toasts, and a line for each
	/// screen change, dialog, toast and notification (Written is raised as each happens).
	/// </summary>
	public static partial class Screen
	{
		static readonly object gate = new object();
		static readonly List<string> lines = new List<string>();
		static readonly List<string> toasts = new List<string>();
		internal static readonly List<Dialog> dialogs = new List<Dialog>();
		internal static readonly List<Activity> activities = new List<Activity>();

		public static event Action<string> Written;

		public static string[] Lines { get { lock (gate) return lines.ToArray(); } }
		public static string[] Toasts { get { lock (gate) return toasts.ToArray(); } }
		public static Dialog[] Dialogs { get { lock (gate) return dialogs.ToArray(); } }
		public static Dialog TopDialog { get { lock (gate) return dialogs.LastOrDefault(); } }
		/// <summary>The activity stack, bottom first.</summary>
		public static Activity[] Activities { get { lock (gate) return activities.ToArray(); } }
		public static Activity Current { get { lock (gate) return activities.LastOrDefault(); } }

		/// <summary>Starts an activity as the launcher does and returns it once created and resumed.</summary>
		public static Activity Launch(Type activityType)
		{
			UiThread.Invoke(() => Activity.StartNow(null, new Intent(Application.Context, activityType), -1));
			return Current;
		}

		/// <summary>The back key: cancels the top dialog when it is cancelable, else goes to the current activity.</summary>
		public static void Back()
		{
			UiThread.Invoke(() => {
				var dialog = TopDialog;
				if (dialog != null) {
					if (dialog.Cancelable)
						dialog.Cancel();
				} else if (Current != null) {
					Current.OnBackPressed();
				}
			});
		}

		/// <summary>The name of a view id: the app's Resource.Id name, or "android:name" for a platform id.</summary>
		public static string IdName(int id)
		{
			return ResourceTable.NameOf("Id", id) ?? ResourceTable.AndroidIdName(id);
		}

		/// <summary>Destroys every activity and clears dialogs, toasts, lines, receivers and location listeners.</summary>
		public static void Reset()
		{
			UiThread.Invoke(() => {
				foreach (var activity in Activities.Reverse())
					activity.Destroy();
				lock (gate) {
					activities.Clear();
					dialogs.Clear();
					toasts.Clear();
					lines.Clear();
				}
				Context.ResetReceivers();
				Android.Locations.LocationManager.Reset();
			});
		}

		internal static void Write(string line)
		{
			lock (gate)
				lines.Add(line);
			var handler = Written;
			if (handler != null)
				handler(line);
		}

		internal static void AddToast(string text)
		{
			lock (gate)
				toasts.Add(text);
			Write("toast: " + text);
		}

		internal static void Change<T>(List<T> list, T item, bool add)
		{
			lock (gate) {
				list.Remove(item);
				if (add)
					list.Add(item);
			}
		}
	}
}

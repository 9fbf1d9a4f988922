// Android platform stand-in: Android.App (activities and their stack, services, dialogs, notifications), Provider, Media.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public ConfigChanges ConfigurationChanges { get; set; }
		public string Icon { get; set; }
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
	}

	public partial class Application : ContextWrapper
	{
		static readonly Application instance = new Application();

		public static Context Context { get { return instance; } }
	}

	/// <summary>
	/// An activity: StartActivity / StartActivityForResult create it on the UI thread and give it its
	/// lifecycle calls (the one below is paused, and stopped unless the new one has a dialog theme);
	/// Finish removes it, hands its result to the activity that started it for a result, and resumes the
	/// one below.
	/// </summary>
	public partial class Activity : ContextWrapper
	{
		enum State { Created, Resumed, Paused, Stopped, Destroyed }

		State state;
		Activity caller;
		int requestCode = -1;
		Result resultCode = Result.Canceled;
		Intent resultData;
		View contentView;
		Window window;

		public virtual Intent Intent { get; set; }
		public bool IsFinishing { get; private set; }
		public string Title { get; set; }
		public Window Window { get { return window ?? (window = new Window()); } }

		/// <summary>Stand-in: the root view of SetContentView.</summary>
		public View ContentView { get { return contentView; } }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnConfigurationChanged(Configuration newConfig) { }

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual void SetContentView(int layoutResID)
		{
			SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null, false));
		}

		public virtual void SetContentView(View view)
		{
			contentView = view;
		}

		public virtual View FindViewById(int id)
		{
			return contentView == null ? null : contentView.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		/// <summary>
		/// Always true and nothing is turned on in this stub; Android returns whether the feature
		/// is supported and throws when called after content is set.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId)
		{
			return true;
		}

		/// <summary>Runs the action now on the UI thread, else posts it there.</summary>
		public void RunOnUiThread(Action action)
		{
			if (UiThread.IsCurrent)
				action();
			else
				UiThread.Post(action);
		}

		public void SetResult(Result resultCode)
		{
			SetResult(resultCode, null);
		}

		public void SetResult(Result resultCode, Intent data)
		{
			this.resultCode = resultCode;
			resultData = data;
		}

		public void StartActivity(Intent intent)
		{
			UiThread.Post(() => StartNow(this, intent, -1));
		}

		public virtual void StartActivityForResult(Intent intent, int requestCode)
		{
			UiThread.Post(() => StartNow(this, intent, requestCode));
		}

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			UiThread.Post(Remove);
		}

		internal static void StartNow(Activity caller, Intent intent, int requestCode)
		{
			// An intent with no class only writes a line here, so no activity starts; Android
			// resolves it by action and throws ActivityNotFoundException when nothing matches.
			if (intent.ComponentType == null) {
				Screen.Write("screen: system activity " + intent.Action);
				return;
			}
			var previous = Screen.Current;
			if (previous != null)
				previous.Pause();
			var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
			activity.Intent = intent;
			activity.caller = caller;
			activity.requestCode = requestCode;
			Screen.Change(Screen.activities, activity, true);
			Screen.Write("screen: " + activity.GetType().Name);
			// The saved state is always null in this stub, even where Android would pass a Bundle
			// to a recreated activity.
			activity.OnCreate(null);
			activity.OnStart();
			activity.Resume();
			if (previous != null && !activity.HasDialogTheme)
				previous.Stop();
		}

		bool HasDialogTheme {
			// The activity below is stopped unless the new one's Activity attribute names a theme
			// containing "Dialog"; Android decides by the theme's window attributes, not by its
			// name.
			get { return GetType().GetCustomAttributes(typeof(ActivityAttribute), true).Cast<ActivityAttribute>().Any(a => a.Theme != null && a.Theme.Contains("Dialog")); }
		}

		void Resume()
		{
			if (state == State.Stopped)
				OnStart();
			state = State.Resumed;
		}

		/// <summary>
		/// Pause and Resume only change the state; no OnPause or OnResume hook runs in this stub,
		/// unlike Android.
		/// </summary>
		void Pause()
		{
			if (state == State.Resumed || state == State.Created)
				state = State.Paused;
		}

		void Stop()
		{
			Pause();
			if (state == State.Paused) {
				OnStop();
				state = State.Stopped;
			}
		}

		internal void Destroy()
		{
			Stop();
			if (state != State.Destroyed) {
				OnDestroy();
				state = State.Destroyed;
			}
		}

		void Remove()
		{
			var wasCurrent = Screen.Current == this;
			Pause();
			Screen.Change(Screen.activities, this, false);
			if (caller != null && requestCode >= 0 && Screen.Activities.Contains(caller))
				caller.OnActivityResult(requestCode, resultCode, resultData);
			var next = Screen.Current;
			if (wasCurrent && next != null) {
				Screen.Write("screen: " + next.GetType().Name);
				next.Resume();
			} else if (next == null) {
				Screen.Write("screen: none");
			}
			Destroy();
		}
	}

	public abstract partial class Service : ContextWrapper
	{
		internal virtual void Start(Intent intent) { }
	}

	/// <summary>Handles each started intent in turn on a worker thread.</summary>
	public abstract partial class IntentService : Service
	{
		protected abstract void OnHandleIntent(Intent intent);

		internal override void Start(Intent intent)
		{
			// Intents run on pool threads and are serialized by the lock, so their order is not
			// guaranteed; Android uses one worker thread in start order. An exception here is
			// written to the Screen, while on Android it ends the process.
			ThreadPool.QueueUserWorkItem(_ => {
				try {
					lock (this)
						OnHandleIntent(intent);
				} catch (Exception e) {
					Screen.Write("error: " + e);
				}
			});
		}
	}

	/// <summary>A dialog; showing and dismissing it is recorded on the Screen.</summary>
	public partial class Dialog : Java.Lang.Object
	{
		public Dialog(Context context)
		{
			Cancelable = true;
		}

		public bool IsShowing { get; private set; }
		/// <summary>Stand-in: the title set.</summary>
		public string Title { get; private set; }
		/// <summary>Stand-in: whether back cancels it.</summary>
		public bool Cancelable { get; private set; }

		public void SetTitle(string title)
		{
			Title = title;
		}

		public void SetCancelable(bool flag)
		{
			Cancelable = flag;
		}

		public virtual void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			Screen.Change(Screen.dialogs, this, true);
			Screen.Write("dialog: " + this);
		}

		public void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			Screen.Change(Screen.dialogs, this, false);
			Screen.Write("dialog closed: " + Title);
		}

		/// <summary>
		/// Cancel only dismisses here; Android also runs the dialog's cancel listener first.
		/// </summary>
		public void Cancel()
		{
			Dismiss();
		}

		public override string ToString()
		{
			return Title;
		}
	}

	/// <summary>A dialog with a message, up to two buttons and a list of items; the host presses them with PressButton and PickItem.</summary>
	public partial class AlertDialog : Dialog
	{
		readonly Dictionary<DialogButtonType, Tuple<string, EventHandler<DialogClickEventArgs>>> buttons = new Dictionary<DialogButtonType, Tuple<string, EventHandler<DialogClickEventArgs>>>();
		string[] items;
		IListAdapter adapter;
		EventHandler<DialogClickEventArgs> itemClick;

		protected AlertDialog(Context context) : base(context) { }

		/// <summary>Stand-in: the message set.</summary>
		public string Message { get; private set; }

		public void SetMessage(string message)
		{
			Message = message;
		}

		/// <summary>Stand-in: the items' texts (from SetItems, or the adapter's item views).</summary>
		public string[] Items {
			get {
				if (adapter != null)
					return Enumerable.Range(0, adapter.Count).Select(i => View.TextOf(adapter.GetView(i, null, null))).ToArray();
				return items ?? new string[0];
			}
		}

		/// <summary>Stand-in: the text of a button, or null when it has none.</summary>
		public string ButtonText(DialogButtonType which)
		{
			Tuple<string, EventHandler<DialogClickEventArgs>> button;
			return buttons.TryGetValue(which, out button) ? button.Item1 : null;
		}

		/// <summary>Stand-in: a tap on a button (its handler, then the dialog closes).</summary>
		public void PressButton(DialogButtonType which)
		{
			var handler = buttons[which].Item2;
			if (handler != null)
				handler(this, new DialogClickEventArgs((int)which));
			Dismiss();
		}

		/// <summary>Stand-in: a tap on an item (its handler, then the dialog closes).</summary>
		public void PickItem(int index)
		{
			if (index < 0 || index >= Items.Length)
				throw new ArgumentOutOfRangeException("index");
			if (itemClick != null)
				itemClick(this, new DialogClickEventArgs(index));
			Dismiss();
		}

		public override string ToString()
		{
			var text = Title;
			if (Message != null)
				text += " | " + Message;
			foreach (var item in Items.Select((t, i) => "\n  " + i + ". " + t))
				text += item;
			foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative })
				if (ButtonText(which) != null)
					text += " [" + ButtonText(which) + "]";
			return text;
		}

		public partial class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;

			public Builder(Context context)
			{
				dialog = new AlertDialog(context);
			}

			public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
			public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }

			Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.buttons[which] = Tuple.Create(text, handler);
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Positive, text, handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Negative, text, handler); }

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.items = items;
				dialog.itemClick = handler;
				return this;
			}

			public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.adapter = adapter;
				dialog.itemClick = handler;
				return this;
			}

			/// <summary>
			/// Each call shows and returns the same dialog; Android's Builder.show creates a new
			/// dialog on each call.
			/// </summary>
			public AlertDialog Show()
			{
				dialog.Show();
				return dialog;
			}
		}
	}

	public enum ProgressDialogStyle
	{
		Spinner = 0,
		Horizontal = 1,
	}

	public partial class ProgressDialog : AlertDialog
	{
		int progress;

		public ProgressDialog(Context context) : base(context) { }

		public bool Indeterminate { get; set; }
		public int Max { get; set; }

		public int Progress {
			get { return progress; }
			set { progress = Max > 0 ? Math.Min(Math.Max(value, 0), Max) : Math.Max(value, 0); }
		}

		/// <summary>
		/// The style is ignored in this stub.
		/// </summary>
		public void SetProgressStyle(ProgressDialogStyle style)
		{
		}

		public void IncrementProgressBy(int diff)
		{
			Progress += diff;
		}

		public override string ToString()
		{
			return base.ToString() + (Indeterminate ? " (...)" : " (" + Progress + "/" + Max + ")");
		}
	}

	[Flags]
	public enum NotificationDefaults
	{
		Sound = 1,
		Vibrate = 2,
	}

	[Flags]
	public enum NotificationFlags
	{
		ShowLights = 1,
		AutoCancel = 16,
	}

	[Flags]
	public enum PendingIntentFlags
	{
	}

	public sealed partial class PendingIntent : Java.Lang.Object
	{
		PendingIntent(Intent intent)
		{
			Intent = intent;
		}

		internal Intent Intent { get; private set; }

		/// <summary>
		/// Each call gives a new object, and the request code and flags are ignored; Android can
		/// return an existing PendingIntent for an equal intent, depending on the flags.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent(intent);
		}
	}

	public partial class Notification : Java.Lang.Object
	{
		public int Icon { get; set; }
		public NotificationFlags Flags { get; set; }
		public NotificationDefaults Defaults { get; set; }
		public int LedARGB { get; set; }
		public int LedOnMS { get; set; }
		public int LedOffMS { get; set; }
		/// <summary>Stand-in: the texts and intent set.</summary>
		public string ContentTitle { get; private set; }
		public string ContentText { get; private set; }
		public PendingIntent ContentIntent { get; private set; }

		public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			ContentTitle = contentTitle;
			ContentText = contentText;
			ContentIntent = contentIntent;
		}
	}

	/// <summary>Notifications are written on the Screen.</summary>
	public partial class NotificationManager : Java.Lang.Object
	{
		internal static readonly NotificationManager Instance = new NotificationManager();

		public void Notify(int id, Notification notification)
		{
			Show(id, notification);
			Screen.Write("notification: " + notification.ContentTitle + " | " + notification.ContentText);
		}
	}
}

namespace Android.Provider
{
	public sealed partial class Settings : Java.Lang.Object
	{
		public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
	}
}

namespace Android.Media
{
	public enum RingtoneType
	{
		Notification = 2,
	}

	public partial class RingtoneManager : Java.Lang.Object
	{
		public static Android.Net.Uri GetDefaultUri(RingtoneType type)
		{
			return Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
		}

		public static Ringtone GetRingtone(Context context, Android.Net.Uri ringtoneUri)
		{
			return new Ringtone(ringtoneUri);
		}
	}

	/// <summary>Playing is written on the Screen.</summary>
	public partial class Ringtone : Java.Lang.Object
	{
		readonly Android.Net.Uri uri;

		internal Ringtone(Android.Net.Uri uri)
		{
			this.uri = uri;
		}

		/// <summary>
		/// Nothing is played in this stub; the call only writes the URI on the Screen.
		/// </summary>
		public void Play()
		{
			Screen.Write("sound: " + uri);
		}
	}
}

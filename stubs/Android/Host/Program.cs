// The console host: loads the app, starts its launcher activity under the Android stand-in, and turns typed commands into a user's touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Host
{
	/// <summary>
	/// Usage: mono Host.exe [app.dll] (default: LanraRio.dll beside the host). The stand-in's settings are the
	/// LANRARIO_* environment variables. Screen changes, dialogs and toasts are printed as they happen.
	/// </summary>
	public static class Program
	{
		const string Help = @"commands, one a line (<view> is a view's id name, as 'views' prints it):
  views                        the screen: each shown view's id, type, text and state, then the dialogs
  tap <view>                   tap a view (button, text, image, layout)
  type <view> <text>           type into a text field (its text becomes <text>)
  tick <view>                  tick or untick a box
  pick <view> <n>              pick item n (from 0) of a list or spinner
  pick <n>                     pick item n of the dialog on top
  press <button>               press a button of the dialog on top: ok, cancel, or its text
  tab <name>                   open a tab (its label or its number from 0)
  marker <title>               tap a map marker (info <title>: tap its info window)
  back                         the back key
  fix <latitude> <longitude>   deliver a location fix
  push <key>=<value> ...       deliver a push message (GCM) with these values, e.g. push UserName=rider2
  notification                 tap the latest notification
  boot                         send the boot broadcast
  wait [seconds]               let the app work (default 1)
  quit";

		static Assembly app;

		public static void Main(string[] args)
		{
			app = Assembly.LoadFrom(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanraRio.dll"));
			var launcher = app.GetTypes().First(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
			Screen.Written += Console.WriteLine;
			Screen.Launch(launcher);
			UiThread.WaitIdle(5000);
			string line;
			while (Screen.Current != null && (line = Console.ReadLine()) != null) {
				var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				if (Console.IsInputRedirected)
					Console.WriteLine("> " + line);
				if (words[0] == "quit")
					break;
				try {
					Run(words);
				} catch (Exception e) {
					Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
				}
				UiThread.WaitIdle(5000);
			}
			Screen.Reset();
		}

		static void Run(string[] words)
		{
			switch (words[0]) {
			case "views":
				UiThread.Invoke(PrintScreen);
				break;
			case "tap":
				UiThread.Invoke(() => Shown(words[1]).PerformClick());
				break;
			case "type":
				UiThread.Invoke(() => ((EditText)Shown(words[1])).Text = words.Length > 2 ? words[2] : "");
				break;
			case "tick":
				UiThread.Invoke(() => ((CompoundButton)Shown(words[1])).PerformClick());
				break;
			case "pick":
				if (words.Length == 2)
					UiThread.Invoke(() => ((AlertDialog)Screen.TopDialog).PickItem(int.Parse(words[1])));
				else
					UiThread.Invoke(() => Pick((AdapterView)Shown(words[1]), int.Parse(words[2])));
				break;
			case "press":
				UiThread.Invoke(() => Press((AlertDialog)Screen.TopDialog, string.Join(" ", words.Skip(1))));
				break;
			case "tab":
				UiThread.Invoke(() => OpenTab(Views(Screen.Current.ContentView).OfType<TabHost>().First(), words[1]));
				break;
			case "marker":
			case "info":
				UiThread.Invoke(() => {
					var map = Views(Screen.Current.ContentView).OfType<MapView>().First().Map;
					var marker = map.Markers.First(m => string.Equals(m.Title, string.Join(" ", words.Skip(1)), StringComparison.OrdinalIgnoreCase));
					if (words[0] == "marker")
						map.ClickMarker(marker);
					else
						map.ClickInfoWindow(marker);
				});
				break;
			case "back":
				Screen.Back();
				break;
			case "fix":
				LocationManager.DeliverFix(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "push":
				var message = new Intent("com.google.android.c2dm.intent.RECEIVE");
				foreach (var pair in string.Join(" ", words.Skip(1)).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2)))
					message.PutExtra(pair[0], pair.Length > 1 ? pair[1] : "");
				Application.Context.SendBroadcast(message);
				break;
			case "notification":
				NotificationManager.Tap();
				break;
			case "boot":
				Application.Context.SendBroadcast(new Intent(Intent.ActionBootCompleted));
				break;
			case "wait":
				Thread.Sleep((int)(1000 * (words.Length > 1 ? double.Parse(words[1], CultureInfo.InvariantCulture) : 1)));
				break;
			default:
				Console.WriteLine(Help);
				break;
			}
		}

		/// <summary>The view with that id name on the current screen; the user can touch it only while it and its parents are shown and no dialog is.</summary>
		static View Shown(string idName)
		{
			if (Screen.TopDialog != null)
				throw new ArgumentException("a dialog is showing: press its button, pick its item or go back");
			var field = app.GetType("LanraRio.Resource+Id").GetField(idName);
			var view = field == null || Screen.Current.ContentView == null ? null : Screen.Current.FindViewById((int)field.GetValue(null));
			if (view == null)
				throw new ArgumentException("no view " + idName + " on this screen");
			for (var v = view; v != null; v = v.Parent as View)
				if (v.Visibility != ViewStates.Visible || !v.Enabled)
					throw new ArgumentException(idName + " is not shown or not enabled");
			return view;
		}

		static void Pick(AdapterView view, int position)
		{
			if (position < 0 || position >= view.Count)
				throw new ArgumentException("no item " + position);
			var spinner = view as Spinner;
			if (spinner != null)
				spinner.SetSelection(position);
			else
				view.PerformItemClick(null, position, position);
		}

		static void Press(AlertDialog dialog, string button)
		{
			var names = new Dictionary<string, DialogButtonType> { { "ok", DialogButtonType.Positive }, { "cancel", DialogButtonType.Negative } };
			var which = new[] { DialogButtonType.Positive, DialogButtonType.Negative }
				.Where(w => string.Equals(dialog.ButtonText(w), button, StringComparison.OrdinalIgnoreCase)).ToList();
			if (which.Count == 0 && names.ContainsKey(button.ToLowerInvariant()) && dialog.ButtonText(names[button.ToLowerInvariant()]) != null)
				which.Add(names[button.ToLowerInvariant()]);
			if (which.Count == 0)
				throw new ArgumentException("no button " + button);
			dialog.PressButton(which[0]);
		}

		static void OpenTab(TabHost tabHost, string name)
		{
			int number;
			var index = int.TryParse(name, out number) ? number
				: tabHost.Tabs.ToList().FindIndex(t => string.Equals(t.Label, name, StringComparison.OrdinalIgnoreCase) || string.Equals(t.Tag, name, StringComparison.OrdinalIgnoreCase));
			if (index < 0 || index >= tabHost.Tabs.Count)
				throw new ArgumentException("no tab " + name);
			tabHost.CurrentTab = index;
		}

		static IEnumerable<View> Views(View view)
		{
			yield return view;
			var group = view as ViewGroup;
			if (group != null)
				for (int i = 0; i < group.ChildCount; i++)
					foreach (var child in Views(group.GetChildAt(i)))
						yield return child;
		}

		static void PrintScreen()
		{
			var activity = Screen.Current;
			Console.WriteLine("screen: " + (activity == null ? "none" : activity.GetType().Name));
			if (activity != null && activity.ContentView != null)
				Print(activity.ContentView, "  ");
			foreach (var dialog in Screen.Dialogs)
				Console.WriteLine("dialog: " + dialog);
		}

		/// <summary>Views with an id or a state, indented under their named parents; views not shown are left out.</summary>
		static void Print(View view, string indent)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var named = view.Id != View.NoId;
			var state = State(view, indent);
			if (named || state != "")
				Console.WriteLine(indent + (named ? Screen.IdName(view.Id) : "-") + "  " + view.GetType().Name + state);
			var group = view as ViewGroup;
			if (group != null && !(view is AdapterView))
				for (int i = 0; i < group.ChildCount; i++)
					Print(group.GetChildAt(i), named ? indent + "  " : indent);
		}

		static string State(View view, string indent)
		{
			var state = "";
			var text = view as TextView;
			if (text != null && text.Text != "")
				state += "  \"" + text.Text + "\"";
			var box = view as CompoundButton;
			if (box != null)
				state += box.Checked ? "  ticked" : "  not ticked";
			var image = view as ImageView;
			if (image != null)
				state += "  image " + app.GetType("LanraRio.Resource+Drawable").GetFields().Where(f => (int)f.GetValue(null) == image.ImageResourceId).Select(f => f.Name).FirstOrDefault();
			var bar = view as ProgressBar;
			if (bar != null)
				state += "  " + bar.Progress + "/" + bar.Max;
			if (!view.Enabled)
				state += "  disabled";
			if (view.Animation != null)
				state += "  animating " + view.Animation.Name;
			var tabHost = view as TabHost;
			if (tabHost != null)
				state += "  tabs: " + string.Join(" ", tabHost.Tabs.Select((t, i) => i == tabHost.CurrentTab ? "[" + t.Label + "]" : t.Label));
			var map = view as MapView;
			if (map != null)
				state += "  my location button " + (map.Map.MyLocationEnabled ? "on" : "off") + ", camera " + map.Map.CameraTarget
					+ string.Concat(map.Map.Markers.Select(m => "\n" + indent + "    marker " + m));
			if (view.GetType().Assembly == app)
				foreach (var property in view.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.PropertyType.IsPrimitive))
					state += "  " + property.Name + " " + property.GetValue(view, null);
			var chart = view as Steema.TeeChart.TChart;
			for (int i = 0; chart != null && i < chart.Series.Count; i++)
				state += "\n" + indent + "    " + chart.Series[i];
			var spinner = view as Spinner;
			if (spinner != null)
				state += "  selected " + spinner.SelectedItemPosition;
			IAdapter adapter = view is ListView ? ((ListView)view).Adapter : spinner != null ? (IAdapter)spinner.Adapter : null;
			for (int i = 0; adapter != null && i < adapter.Count; i++)
				state += "\n" + indent + "    " + i + ". " + View.TextOf(adapter.GetView(i, null, (ViewGroup)view));
			return state;
		}
	}
}

// Android platform stand-in: Android.Widget (the widgets keep their state and raise their events; adapters, tabs, toasts).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public partial class TextView : View
	{
		public TextView(Context context) : base(context) { }

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Text = Attr(attrs, "text");
		}

		string text = "";

		public string Text {
			get { return text; }
			set { text = value ?? ""; }
		}

		/// <summary>
		/// The typeface is ignored here, unlike Android, which applies it to the drawn text.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style)
		{
		}

		/// <summary>
		/// The color is ignored here, unlike Android, which applies it to the drawn text.
		/// </summary>
		public void SetTextColor(Color color)
		{
		}
	}

	public partial class Button : TextView
	{
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class EditText : TextView
	{
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>A tap toggles it, then raises Click.</summary>
	public abstract partial class CompoundButton : Button
	{
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public virtual bool Checked { get; set; }

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}
	}

	public partial class CheckBox : CompoundButton
	{
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>A tap only checks it; its RadioGroup unchecks the others.</summary>
	public partial class RadioButton : CompoundButton
	{
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override bool Checked {
			get { return base.Checked; }
			set {
				base.Checked = value;
				var group = Parent as RadioGroup;
				if (value && group != null)
					group.Check(Id);
			}
		}

		public override void Toggle()
		{
			Checked = true;
		}
	}

	public partial class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public Orientation Orientation { get; set; }
	}

	public partial class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int CheckedRadioButtonId { get; private set; } = NoId;

		public void Check(int id)
		{
			if (CheckedRadioButtonId == id)
				return;
			CheckedRadioButtonId = id;
			foreach (var radio in Children.OfType<RadioButton>())
				radio.Checked = radio.Id == id;
		}
	}

	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ImageView : View
	{
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			ImageResourceId = ResourceTable.Reference(Attr(attrs, "src"));
		}

		/// <summary>Stand-in: the drawable shown (android:src or SetImageResource).</summary>
		public int ImageResourceId { get; private set; }

		public void SetImageResource(int resId)
		{
			ImageResourceId = resId;
		}
	}

	public partial class ImageButton : ImageView
	{
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Max = int.Parse(Attr(attrs, "max") ?? "100", CultureInfo.InvariantCulture);
		}

		public int Max { get; set; } = 100;

		public int Progress {
			get { return progress; }
			set { SetProgress(value, false); }
		}

		internal void SetProgress(int value, bool fromUser)
		{
			value = Math.Min(Math.Max(value, 0), Max);
			if (value == progress)
				return;
			progress = value;
			OnProgressChanged(fromUser);
		}

		internal virtual void OnProgressChanged(bool fromUser) { }
	}

	public partial class SeekBar : ProgressBar
	{
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>Stand-in: the user drags the bar to this progress.</summary>
		public void SetProgressByUser(int progress)
		{
			SetProgress(progress, true);
		}

		internal override void OnProgressChanged(bool fromUser)
		{
			var handler = ProgressChanged;
			if (handler != null)
				handler(this, new ProgressChangedEventArgs(this, Progress, fromUser));
		}

		public partial class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; private set; }
			public int Progress { get; private set; }
			public bool FromUser { get; private set; }
		}
	}

	public partial interface IAdapter : IJavaObject
	{
		int Count { get; }
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public partial interface IListAdapter : IAdapter
	{
	}

	public partial interface ISpinnerAdapter : IAdapter
	{
	}

	/// <summary>Shows each item's ToString in the text view of the layout given (the layout itself, or its text1).</summary>
	public partial class ArrayAdapter<T> : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly int resource;
		readonly List<T> objects;

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			Context = context;
			resource = textViewResourceId;
			this.objects = new List<T>(objects);
		}

		public Context Context { get; private set; }
		public int Count { get { return objects.Count; } }

		/// <summary>The drop-down list is never shown.</summary>
		public void SetDropDownViewResource(int resource)
		{
		}

		public virtual View GetView(int position, View convertView, ViewGroup parent)
		{
			// convertView is ignored and a new view is inflated on each call, unlike Android's
			// ArrayAdapter, which reuses the view it is given.
			var view = LayoutInflater.From(Context).Inflate(resource, parent, false);
			var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
			text.Text = Convert.ToString(objects[position], CultureInfo.CurrentCulture);
			return view;
		}
	}

	/// <summary>A view of adapter items; a tap on an item is PerformItemClick.</summary>
	public abstract partial class AdapterView : ViewGroup
	{
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		internal abstract IAdapter RawAdapter { get; }
		public int Count { get { return RawAdapter == null ? 0 : RawAdapter.Count; } }

		/// <summary>A tap on an item: raises ItemClick with the item's view from the adapter.</summary>
		public bool PerformItemClick(View view, int position, long id)
		{
			var handler = ItemClick;
			if (handler == null)
				return false;
			// A null view is replaced by a fresh one from the adapter, while Android passes the
			// listener the view it is given.
			handler(this, new ItemClickEventArgs(this, view ?? RawAdapter.GetView(position, null, this), position, id));
			return true;
		}

		public partial class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
	}

	public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public abstract T Adapter { get; set; }
		internal override IAdapter RawAdapter { get { return Adapter; } }
	}

	public partial class ListView : AdapterView<IListAdapter>
	{
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override IListAdapter Adapter { get; set; }
	}

	/// <summary>Setting the adapter selects its first item.</summary>
	public partial class Spinner : AdapterView<ISpinnerAdapter>
	{
		ISpinnerAdapter adapter;

		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int SelectedItemPosition { get; private set; } = -1;

		public override ISpinnerAdapter Adapter {
			get { return adapter; }
			set {
				adapter = value;
				SetSelection(adapter != null && adapter.Count > 0 ? 0 : -1);
			}
		}

		public void SetSelection(int position)
		{
			// No selection event is raised here, whereas Android tells the item-selected listener.
			// A negative position below Count is also accepted.
			if (position < Count)
				SelectedItemPosition = position;
		}
	}

	/// <summary>Tabs by tag; the current tab's content view is visible and the others' are gone.</summary>
	public partial class TabHost : FrameLayout
	{
		readonly List<TabSpec> tabs = new List<TabSpec>();
		int currentTab = -1;

		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<TabChangeEventArgs> TabChanged;

		/// <summary>Stand-in: the tabs added.</summary>
		public IList<TabSpec> Tabs { get { return tabs.AsReadOnly(); } }

		/// <summary>
		/// Does nothing here, whereas Android looks up the tabs and tabcontent children and throws
		/// when they are missing.
		/// </summary>
		public void Setup() { }

		public TabSpec NewTabSpec(string tag)
		{
			return new TabSpec(tag);
		}

		public void AddTab(TabSpec tabSpec)
		{
			tabs.Add(tabSpec);
			if (currentTab < 0)
				currentTab = 0;
			Show();
		}

		public int CurrentTab {
			get { return currentTab; }
			set {
				if (value < 0 || value >= tabs.Count || value == currentTab)
					return;
				currentTab = value;
				Show();
				var handler = TabChanged;
				if (handler != null)
					handler(this, new TabChangeEventArgs(CurrentTabTag));
			}
		}

		public string CurrentTabTag { get { return currentTab < 0 ? null : tabs[currentTab].Tag; } }

		void Show()
		{
			for (int i = 0; i < tabs.Count; i++) {
				var content = FindViewById(tabs[i].ContentId);
				if (content != null)
					content.Visibility = i == currentTab ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		public partial class TabSpec : Java.Lang.Object
		{
			internal TabSpec(string tag)
			{
				Tag = tag;
			}

			public string Tag { get; private set; }
			/// <summary>Stand-in: the indicator's label and the content view's id.</summary>
			public string Label { get; private set; }
			public int ContentId { get; private set; }

			public TabSpec SetIndicator(string label)
			{
				Label = label;
				return this;
			}

			public TabSpec SetContent(int viewId)
			{
				ContentId = viewId;
				return this;
			}
		}

		public partial class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs(string tabId)
			{
				TabId = tabId;
			}

			public string TabId { get; private set; }
		}
	}

	public partial class TabWidget : LinearLayout
	{
		public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public enum ToastLength
	{
		Long = 1,
	}

	/// <summary>Shown toasts are recorded on the Screen.</summary>
	public partial class Toast : Java.Lang.Object
	{
		Toast(string text)
		{
			Text = text;
		}

		/// <summary>Stand-in: the text.</summary>
		public string Text { get; private set; }

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			// The context and duration are dropped here, and showing the toast only records its
			// text, while Android keeps the duration and displays the toast for that long.
			return new Toast(text);
		}

		public void Show()
		{
			Screen.AddToast(Text);
		}
	}
}

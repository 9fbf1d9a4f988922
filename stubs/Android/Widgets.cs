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
			Hint = Attr(attrs, "hint");
		}

		string text = "";

		public string Text {
			get { return text; }
			set { text = value ?? ""; }
		}

		public string Hint { get; set; }
		/// <summary>Stand-in: the style given to SetTypeface.</summary>
		public TypefaceStyle TypefaceStyle { get; private set; }
		public int CurrentTextColor { get; private set; } = Color.Black;

		public void SetTypeface(Typeface tf, TypefaceStyle style)
		{
			TypefaceStyle = style;
		}

		public void SetTextColor(Color color)
		{
			CurrentTextColor = color;
		}
	}

	public partial class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>A tap toggles it, then raises Click.</summary>
	public abstract partial class CompoundButton : Button
	{
		bool isChecked;

		protected CompoundButton(Context context) : base(context) { }

		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			isChecked = Attr(attrs, "checked") == "true";
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual bool Checked {
			get { return isChecked; }
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				var handler = CheckedChange;
				if (handler != null)
					handler(this, new CheckedChangeEventArgs(value));
			}
		}

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		public partial class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; private set; }
		}
	}

	public partial class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>A tap only checks it; its RadioGroup unchecks the others.</summary>
	public partial class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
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

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = Attr(attrs, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
		}

		public Orientation Orientation { get; set; }
	}

	public partial class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context) { }
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int CheckedRadioButtonId { get; private set; } = NoId;

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public override void AddView(View child)
		{
			base.AddView(child);
			var radio = child as RadioButton;
			if (radio != null && radio.Checked)
				Check(radio.Id);
		}

		public void Check(int id)
		{
			if (CheckedRadioButtonId == id)
				return;
			CheckedRadioButtonId = id;
			foreach (var radio in Children.OfType<RadioButton>())
				radio.Checked = radio.Id == id;
			var handler = CheckedChange;
			if (handler != null)
				handler(this, new CheckedChangeEventArgs(id));
		}

		public void ClearCheck()
		{
			Check(NoId);
		}

		public partial class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId)
			{
				CheckedId = checkedId;
			}

			public int CheckedId { get; private set; }
		}
	}

	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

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
		public ImageButton(Context context) : base(context) { }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context) : base(context) { }

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Max = int.Parse(Attr(attrs, "max") ?? "100", CultureInfo.InvariantCulture);
			progress = int.Parse(Attr(attrs, "progress") ?? "0", CultureInfo.InvariantCulture);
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
		public SeekBar(Context context) : base(context) { }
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
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public partial interface IListAdapter : IAdapter
	{
	}

	public partial interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return GetView(position, convertView, parent);
		}

		internal event Action Changed;

		public virtual void NotifyDataSetChanged()
		{
			var handler = Changed;
			if (handler != null)
				handler();
		}
	}

	public abstract partial class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }

		public override Java.Lang.Object GetItem(int position)
		{
			return Java.Lang.Boxed.Box(this[position]);
		}
	}

	/// <summary>Shows each item's ToString in the text view of the layout given (the layout itself, or its text1).</summary>
	public partial class ArrayAdapter<T> : BaseAdapter
	{
		readonly int resource;
		readonly List<T> objects;
		int dropDownResource;

		public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new List<T>()) { }

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			Context = context;
			resource = dropDownResource = textViewResourceId;
			this.objects = new List<T>(objects);
		}

		public Context Context { get; private set; }
		public override int Count { get { return objects.Count; } }

		public override Java.Lang.Object GetItem(int position) { return Java.Lang.Boxed.Box(objects[position]); }
		public override long GetItemId(int position) { return position; }

		public void SetDropDownViewResource(int resource)
		{
			dropDownResource = resource;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return Row(resource, position, parent);
		}

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return Row(dropDownResource, position, parent);
		}

		View Row(int layout, int position, ViewGroup parent)
		{
			var view = LayoutInflater.From(Context).Inflate(layout, parent, false);
			var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
			text.Text = Convert.ToString(objects[position], CultureInfo.CurrentCulture);
			return view;
		}
	}

	/// <summary>A view of adapter items; a tap on an item is PerformItemClick.</summary>
	public abstract partial class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		internal abstract IAdapter RawAdapter { get; }
		public int Count { get { return RawAdapter == null ? 0 : RawAdapter.Count; } }

		public Java.Lang.Object GetItemAtPosition(int position)
		{
			return RawAdapter.GetItem(position);
		}

		/// <summary>A tap on an item: raises ItemClick with the item's view from the adapter.</summary>
		public bool PerformItemClick(View view, int position, long id)
		{
			var handler = ItemClick;
			if (handler == null)
				return false;
			handler(this, new ItemClickEventArgs(this, view ?? RawAdapter.GetView(position, null, this), position, id));
			return true;
		}

		internal void RaiseItemSelected(int position)
		{
			var handler = ItemSelected;
			if (handler != null && position >= 0 && position < Count)
				handler(this, new ItemSelectedEventArgs(this, RawAdapter.GetView(position, null, this), position, RawAdapter.GetItemId(position)));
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

		public partial class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}
	}

	public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public abstract T Adapter { get; set; }
		internal override IAdapter RawAdapter { get { return Adapter; } }
	}

	public partial class ListView : AdapterView<IListAdapter>
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override IListAdapter Adapter { get; set; }
	}

	/// <summary>Setting the adapter selects its first item and, as after Android's layout pass, posts ItemSelected.</summary>
	public partial class Spinner : AdapterView<ISpinnerAdapter>
	{
		ISpinnerAdapter adapter;

		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int SelectedItemPosition { get; private set; } = -1;

		public override ISpinnerAdapter Adapter {
			get { return adapter; }
			set {
				adapter = value;
				SelectedItemPosition = -1;
				SetSelection(adapter != null && adapter.Count > 0 ? 0 : -1);
			}
		}

		public void SetSelection(int position)
		{
			if (position == SelectedItemPosition || position >= Count)
				return;
			SelectedItemPosition = position;
			UiThread.Post(() => RaiseItemSelected(position));
		}
	}

	/// <summary>Tabs by tag; the current tab's content view is visible and the others' are gone.</summary>
	public partial class TabHost : FrameLayout
	{
		readonly List<TabSpec> tabs = new List<TabSpec>();
		int currentTab = -1;

		public TabHost(Context context) : base(context) { }
		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<TabChangeEventArgs> TabChanged;

		/// <summary>Stand-in: the tabs added.</summary>
		public IList<TabSpec> Tabs { get { return tabs.AsReadOnly(); } }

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

		public void SetCurrentTabByTag(string tag)
		{
			CurrentTab = tabs.FindIndex(t => t.Tag == tag);
		}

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
		public TabWidget(Context context) : base(context) { }
		public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public enum ToastLength
	{
		Short = 0,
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
			return new Toast(text);
		}

		public void Show()
		{
			Screen.AddToast(Text);
		}
	}
}

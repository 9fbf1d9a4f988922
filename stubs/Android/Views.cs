// Android platform stand-in: Android.Views (views keep their state and raise their events; drawing draws nothing), menus, animations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	public enum MeasureSpecMode
	{
		Unspecified = 0,
		Exactly = 0x40000000,
		AtMost = int.MinValue,
	}

	public enum WindowFeatures
	{
		IndeterminateProgress = 5,
	}

	public partial interface IViewParent
	{
	}

	/// <summary>
	/// A view. The attribute set given by layout inflation sets its id, visibility and enabled state;
	/// a tap is PerformClick.
	/// </summary>
	public partial class View : Java.Lang.Object
	{
		public const int NoId = -1;

		public View(Context context)
		{
			Context = context;
			Id = NoId;
			Enabled = true;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
			if (attrs == null)
				return;
			var id = Attr(attrs, "id");
			if (id != null)
				Id = ResourceTable.Reference(id);
			var visibility = Attr(attrs, "visibility");
			if (visibility != null)
				Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
			Enabled = Attr(attrs, "enabled") != "false";
		}

		public View(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

		/// <summary>An android: attribute of the layout element, strings resolved.</summary>
		internal static string Attr(IAttributeSet attrs, string name)
		{
			return attrs == null ? null : ResourceTable.Text(attrs.GetAttributeValue(ResourceTable.AndroidNamespace, name));
		}

		public Context Context { get; private set; }
		public Resources Resources { get { return Context.Resources; } }
		public virtual int Id { get; set; }
		public IViewParent Parent { get; internal set; }
		public ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; }
		public Animation Animation { get; set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		/// <summary>Stand-in: the color given to SetBackgroundColor.</summary>
		public Color BackgroundColor { get; private set; }

		public event EventHandler Click;

		/// <summary>A tap: raises Click; true when a handler was called.</summary>
		public virtual bool PerformClick()
		{
			var handler = Click;
			if (handler == null)
				return false;
			handler(this, EventArgs.Empty);
			return true;
		}

		public virtual View FindViewById(int id)
		{
			return Id == id ? this : null;
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void SetBackgroundColor(Color color)
		{
			BackgroundColor = color;
		}

		public void StartAnimation(Animation animation)
		{
			Animation = animation;
		}

		public void ClearAnimation()
		{
			Animation = null;
		}

		public void Invalidate() { }

		protected virtual void OnDraw(Canvas canvas) { }

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}

		/// <summary>The texts a view shows: a text view's text, or its children's joined with " | ".</summary>
		internal static string TextOf(View view)
		{
			var text = view as TextView;
			if (text != null)
				return text.Text;
			var group = view as ViewGroup;
			return group == null ? "" : string.Join(" | ", group.Children.Select(TextOf).Where(t => !string.IsNullOrEmpty(t)));
		}

		public static partial class MeasureSpec
		{
			const int ModeMask = unchecked((int)0xC0000000);

			public static MeasureSpecMode GetMode(int measureSpec)
			{
				return (MeasureSpecMode)(measureSpec & ModeMask);
			}

			public static int GetSize(int measureSpec)
			{
				return measureSpec & ~ModeMask;
			}
		}
	}

	public abstract partial class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View>();

		protected ViewGroup(Context context) : base(context) { }
		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal List<View> Children { get { return children; } }
		public int ChildCount { get { return children.Count; } }

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public virtual void AddView(View child)
		{
			children.Add(child);
			child.Parent = this;
		}

		/// <summary>Depth first, this view first.</summary>
		public override View FindViewById(int id)
		{
			return base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
		}

		public partial class LayoutParams : Java.Lang.Object
		{
			public const int FillParent = -1;
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}
	}

	public partial interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal partial class WindowManager : Java.Lang.Object, IWindowManager
	{
		internal static readonly WindowManager Instance = new WindowManager();

		public Display DefaultDisplay { get { return Display.Instance; } }
	}

	/// <summary>A 480 x 800 portrait screen at 240 dpi.</summary>
	public partial class Display : Java.Lang.Object
	{
		internal static readonly Display Instance = new Display();

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = 480;
			outMetrics.HeightPixels = 800;
			outMetrics.Xdpi = 240;
			outMetrics.Ydpi = 240;
		}
	}

	public partial class Window : Java.Lang.Object
	{
		/// <summary>Stand-in: the size set.</summary>
		public int LayoutWidth { get; private set; }
		public int LayoutHeight { get; private set; }

		public void SetLayout(int width, int height)
		{
			LayoutWidth = width;
			LayoutHeight = height;
		}
	}

	public partial interface IMenuItem
	{
		int ItemId { get; }
		string TitleFormatted { get; }
	}

	public partial interface IMenu
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem GetItem(int index);
		int Size();
	}

	internal partial class Menu : Java.Lang.Object, IMenu
	{
		readonly List<IMenuItem> items = new List<IMenuItem>();

		internal Menu(Context context) { }

		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem(itemId, title);
			items.Add(item);
			return item;
		}

		public IMenuItem GetItem(int index) { return items[index]; }
		public int Size() { return items.Count; }
	}

	internal partial class MenuItem : Java.Lang.Object, IMenuItem
	{
		internal MenuItem(int itemId, string title)
		{
			ItemId = itemId;
			TitleFormatted = title;
		}

		public int ItemId { get; private set; }
		public string TitleFormatted { get; private set; }
	}

	/// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml.</summary>
	public partial class MenuInflater : Java.Lang.Object
	{
		public MenuInflater(Context context) { }

		public void Inflate(int menuRes, IMenu menu)
		{
			var file = ResourceTable.FindFile("Menu", menuRes, "menu", ".xml");
			if (file == null)
				throw ResourceTable.NotFound(menuRes);
			XNamespace android = ResourceTable.AndroidNamespace;
			foreach (var item in XDocument.Load(file).Descendants("item"))
				menu.Add(0, ResourceTable.Reference((string)item.Attribute(android + "id")), 0, ResourceTable.Text((string)item.Attribute(android + "title")));
		}
	}
}

namespace Android.Views.Animations
{
	public partial class Animation : Java.Lang.Object
	{
		internal Animation(string name)
		{
			Name = name;
		}

		/// <summary>Stand-in: the animation resource's name.</summary>
		public string Name { get; private set; }
	}

	public partial class AnimationUtils : Java.Lang.Object
	{
		public static Animation LoadAnimation(Context context, int id)
		{
			var name = ResourceTable.NameOf("Animation", id);
			if (name == null)
				throw ResourceTable.NotFound(id);
			return new Animation(name);
		}
	}
}

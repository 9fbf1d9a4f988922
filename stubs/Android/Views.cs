// Android platform stand-in: Android.Views (views keep their state and raise their events; drawing draws nothing), animations.
using System;
using System.Collections.Generic;
using System.Linq;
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

	/// <summary>
	/// A view. The attribute set given by layout inflation sets its id and visibility; a tap is
	/// PerformClick.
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
		public ViewGroup Parent { get; internal set; }
		public ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; }
		public Animation Animation { get; set; }
		public int Width { get; private set; }
		public int Height { get; private set; }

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

		/// <summary>
		/// Nothing is stored here, whereas Android sets a color drawable as the background.
		/// </summary>
		public void SetBackgroundColor(Color color)
		{
		}

		/// <summary>
		/// This only stores the animation: nothing runs and no listener is called, unlike Android.
		/// </summary>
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

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
		/// <summary>
		/// The values are ignored here, so Width and Height stay 0, while Android records the
		/// measured size and lays the view out from it.
		/// </summary>
		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }

		/// <summary>Stand-in: the texts a view shows: a text view's text, or its children's joined with " | ".</summary>
		public static string TextOf(View view)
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

	public abstract partial class ViewGroup : View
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
		public void SetLayout(int width, int height)
		{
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
			// Only the resource's name is kept, whereas Android parses the animation XML into a
			// working animation.
			return new Animation(name);
		}
	}
}

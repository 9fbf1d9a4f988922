// Android platform stand-in: resources (the app's Resource ids, layout inflation from Resources/layout, assets, styled attributes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
	public sealed partial class Resource
	{
		public sealed partial class Id
		{
			public const int Tabcontent = 0x01020011;
			public const int Tabs = 0x01020013;
			public const int Text1 = 0x01020014;
			public const int Text2 = 0x01020015;
		}

		public sealed partial class Layout
		{
			public const int SimpleListItem1 = 0x01090003;
			public const int SimpleListItem2 = 0x01090004;
			public const int TwoLineListItem = 0x01090005;
			public const int SimpleSpinnerItem = 0x01090008;
			public const int SimpleSpinnerDropDownItem = 0x01090009;
		}
	}
}

namespace Android.Runtime
{
	/// <summary>Names and ids of the app's resources, read by reflection from LanraRio.Resource, and the files under Resources/.</summary>
	internal static partial class ResourceTable
	{
		internal const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, Dictionary<string, int>> kinds = new Dictionary<string, Dictionary<string, int>>();
		static Dictionary<string, string> strings;

		static Dictionary<string, int> Kind(string kind)
		{
			lock (kinds) {
				Dictionary<string, int> ids;
				if (kinds.TryGetValue(kind, out ids))
					return ids;
				var resource = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("LanraRio.Resource+" + kind)).FirstOrDefault(t => t != null);
				if (resource == null)
					return new Dictionary<string, int>();
				ids = resource.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int))
					.ToDictionary(f => f.Name, f => (int)f.GetValue(null));
				return kinds[kind] = ids;
			}
		}

		internal static string NameOf(string kind, int id)
		{
			return Kind(kind).Where(p => p.Value == id).Select(p => p.Key).FirstOrDefault();
		}

		internal static int IdOf(string kind, string name)
		{
			int id;
			return Kind(kind).TryGetValue(name, out id) ? id : 0;
		}

		internal static string AndroidIdName(int id)
		{
			var field = typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id);
			return field == null ? null : "android:" + field.Name.ToLowerInvariant();
		}

		/// <summary>"@+id/x", "@drawable/x", "@android:id/tabs" to an id; 0 when unknown.</summary>
		internal static int Reference(string value)
		{
			if (value == null || !value.StartsWith("@"))
				return 0;
			var parts = value.TrimStart('@', '+').Split('/');
			if (parts[0].StartsWith("android:")) {
				var field = typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => string.Equals(f.Name, parts[1], StringComparison.OrdinalIgnoreCase));
				return field == null ? 0 : (int)field.GetValue(null);
			}
			return IdOf(char.ToUpperInvariant(parts[0][0]) + parts[0].Substring(1), parts[1]);
		}

		/// <summary>A text attribute: "@string/x" from Resources/values, else the text itself.</summary>
		internal static string Text(string value)
		{
			if (value == null || !value.StartsWith("@string/"))
				return value;
			lock (kinds) {
				if (strings == null) {
					strings = new Dictionary<string, string>();
					var values = Path.Combine(StandIn.AppFolder, "Resources", "values");
					if (Directory.Exists(values))
						foreach (var file in Directory.GetFiles(values, "*.xml"))
							foreach (var s in XDocument.Load(file).Root.Elements("string"))
								strings[(string)s.Attribute("name")] = s.Value;
				}
				string text;
				return strings.TryGetValue(value.Substring(8), out text) ? text : value;
			}
		}

		/// <summary>Resources/&lt;folder&gt;/&lt;name&gt;&lt;extension&gt; for the resource id, or null.</summary>
		internal static string FindFile(string kind, int id, string folder, string extension)
		{
			var name = NameOf(kind, id);
			var path = name == null ? null : Path.Combine(StandIn.AppFolder, "Resources", folder, name + extension);
			return File.Exists(path) ? path : null;
		}

		internal static Android.Content.Res.Resources.NotFoundException NotFound(int id)
		{
			return new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
		}
	}
}

namespace Android.Util
{
	public partial interface IAttributeSet
	{
		string GetAttributeValue(string namespaceURI, string name);
	}

	/// <summary>The attributes of one layout element.</summary>
	internal partial class AttributeSet : IAttributeSet
	{
		readonly List<XAttribute> attributes;

		internal AttributeSet(XElement element)
		{
			attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
		}

		public string GetAttributeValue(string namespaceURI, string name)
		{
			var attribute = attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName == namespaceURI);
			return attribute == null ? null : attribute.Value;
		}

		/// <summary>A custom attribute (any namespace but android's).</summary>
		internal string Custom(string name)
		{
			var attribute = attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName != ResourceTable.AndroidNamespace);
			return attribute == null ? null : attribute.Value;
		}
	}

	public partial class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Xdpi { get; set; }
		public float Ydpi { get; set; }
	}
}

namespace Android.Content.Res
{
	public enum Orientation
	{
		Portrait = 1,
	}

	public partial class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; }
	}

	public partial class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();

		/// <summary>
		/// The orientation is fixed at portrait in this stub, while Android's configuration changes
		/// when the device turns.
		/// </summary>
		public Configuration Configuration { get; private set; } = new Configuration { Orientation = Orientation.Portrait };

		public partial class NotFoundException : Java.Lang.Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}

	/// <summary>Reads the app's Assets folder.</summary>
	public sealed partial class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		public Stream Open(string fileName)
		{
			var path = Path.Combine(StandIn.AppFolder, "Assets", fileName);
			if (!File.Exists(path))
				throw new Java.IO.FileNotFoundException(fileName);
			return File.OpenRead(path);
		}
	}

	/// <summary>The values a layout element gives for a styleable's attributes (matched by the attributes' names).</summary>
	public partial class TypedArray : Java.Lang.Object
	{
		readonly string[] values;

		internal TypedArray(string[] values)
		{
			this.values = values;
		}

		public int GetInt(int index, int defValue)
		{
			return values[index] == null ? defValue : int.Parse(values[index], CultureInfo.InvariantCulture);
		}

		public float GetFloat(int index, float defValue)
		{
			return values[index] == null ? defValue : float.Parse(values[index], CultureInfo.InvariantCulture);
		}

		public int GetResourceId(int index, int defValue)
		{
			var id = ResourceTable.Reference(values[index]);
			return id == 0 ? defValue : id;
		}

		/// <summary>
		/// Recycle does nothing here. Android hands the array back to a pool, and reading it after
		/// that is an error.
		/// </summary>
		public void Recycle()
		{
		}
	}
}

namespace Android.Views
{
	public partial class InflateException : Java.Lang.Exception
	{
		public InflateException(string message, Exception inner) : base(message, inner) { }
	}

	/// <summary>Builds views from the app's Resources/layout/&lt;name&gt;.axml (the name found from the Designer's id) or a platform layout.</summary>
	public partial class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		protected LayoutInflater(Context context)
		{
			this.context = context;
		}

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		/// <summary>The new view, never attached to root (every caller passes false).</summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			// With a root and attachToRoot true, Android adds the view to root and returns root.
			// Here both arguments are ignored and the new view is always returned.
			return PlatformLayout(resource) ?? Create(Load(resource));
		}

		XElement Load(int resource)
		{
			var file = ResourceTable.FindFile("Layout", resource, "layout", ".axml");
			if (file == null)
				throw ResourceTable.NotFound(resource);
			return XDocument.Load(file).Root;
		}

		View PlatformLayout(int resource)
		{
			switch (resource) {
			case Android.Resource.Layout.SimpleListItem1:
			case Android.Resource.Layout.SimpleSpinnerItem:
			case Android.Resource.Layout.SimpleSpinnerDropDownItem:
				return new TextView(context) { Id = Android.Resource.Id.Text1 };
			case Android.Resource.Layout.SimpleListItem2:
			case Android.Resource.Layout.TwoLineListItem:
				var item = new LinearLayout(context) { Orientation = Orientation.Vertical };
				item.AddView(new TextView(context) { Id = Android.Resource.Id.Text1 });
				item.AddView(new TextView(context) { Id = Android.Resource.Id.Text2 });
				return item;
			}
			return null;
		}

		View Create(XElement element)
		{
			// Android handles the include and merge tags itself. Here they reach FindType as class
			// names, no type is found, and inflation ends in an InflateException.
			var name = element.Name.LocalName;
			var type = FindType(name);
			if (type == null)
				throw new InflateException("Binary XML file: Error inflating class " + name, null);
			View view;
			try {
				view = (View)Activator.CreateInstance(type, context, new AttributeSet(element));
			} catch (TargetInvocationException e) {
				throw new InflateException("Binary XML file: Error inflating class " + name, e.InnerException);
			}
			var group = view as ViewGroup;
			if (group != null)
				foreach (var child in element.Elements())
					group.AddView(Create(child));
			// Android calls each view's OnFinishInflate once its children are added, and it gives
			// each child layout params built by its parent. Neither happens in this stub.
			return view;
		}

		static Type FindType(string name)
		{
			if (name.Contains("."))
				return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, true)).FirstOrDefault(t => t != null);
			// For a bare tag, Android also tries packages other than android.widget, such as
			// android.view for View and ViewStub, and android.webkit for WebView. Here only
			// Android.Widget is searched, so those tags give null.
			return typeof(View).Assembly.GetType("Android.Widget." + name);
		}
	}
}

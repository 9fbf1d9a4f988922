// Android platform stand-in: Android.Graphics (colors, bitmaps sized from the PNG header; drawing on a Canvas draws nothing).
using System;
using System.Globalization;
using System.IO;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
	public partial struct Color
	{
		public Color(int argb) : this()
		{
			A = (byte)(argb >> 24);
			R = (byte)(argb >> 16);
			G = (byte)(argb >> 8);
			B = (byte)argb;
		}

		public Color(int r, int g, int b) : this(r, g, b, 255) { }

		public Color(int r, int g, int b, int a) : this()
		{
			A = (byte)a;
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
		}

		public byte A { get; private set; }
		public byte R { get; private set; }
		public byte G { get; private set; }
		public byte B { get; private set; }

		public static Color Black { get { return new Color(0, 0, 0); } }
		public static Color White { get { return new Color(255, 255, 255); } }
		public static Color Cyan { get { return new Color(0, 255, 255); } }

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color(red, green, blue);
		}

		/// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
		public static Color ParseColor(string colorString)
		{
			if (colorString == null || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
				throw new ArgumentException("Unknown color");
			var value = (int)uint.Parse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return new Color(colorString.Length == 7 ? value | unchecked((int)0xFF000000) : value);
		}

		public int ToArgb()
		{
			return A << 24 | R << 16 | G << 8 | B;
		}

		public static implicit operator int(Color color)
		{
			return color.ToArgb();
		}

		public override string ToString()
		{
			return "#" + ToArgb().ToString("X8");
		}
	}

	public partial class Typeface : Java.Lang.Object
	{
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	[Flags]
	public enum SaveFlags
	{
		Matrix = 1,
		Clip = 2,
		All = 31,
	}

	public partial class Point : Java.Lang.Object
	{
		public int X;
		public int Y;

		public Point() { }

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	public partial class Paint : Java.Lang.Object
	{
		public bool AntiAlias { get; set; }
		public bool Dither { get; set; }
		public bool FilterBitmap { get; set; }
		public Color Color { get; set; }
	}

	/// <summary>A bitmap's size only.</summary>
	public sealed partial class Bitmap : Java.Lang.Object
	{
		internal Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	public partial class BitmapFactory : Java.Lang.Object
	{
		/// <summary>The drawable's PNG (Resources/drawable*/&lt;name&gt;.png) sized from its header; null when it is not a PNG.</summary>
		public static Bitmap DecodeResource(Resources res, int id)
		{
			var file = ResourceTable.FindFile("Drawable", id, "drawable", ".png");
			if (file == null)
				throw ResourceTable.NotFound(id);
			var header = new byte[24];
			using (var stream = File.OpenRead(file))
				if (stream.Read(header, 0, 24) < 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
					return null;
			return new Bitmap(BigEndian(header, 16), BigEndian(header, 20));
		}

		static int BigEndian(byte[] bytes, int offset)
		{
			return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
		}
	}

	/// <summary>Draws nothing; keeps only the save count.</summary>
	public partial class Canvas : Java.Lang.Object
	{
		int saveCount = 1;

		public int Save(SaveFlags saveFlags)
		{
			return saveCount++;
		}

		public void Restore()
		{
			if (saveCount == 1)
				throw new InvalidOperationException("Underflow in restore");
			saveCount--;
		}

		public void Translate(float dx, float dy) { }
		public void Scale(float sx, float sy) { }
		public void Rotate(float degrees, float px, float py) { }
		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
		public void DrawColor(Color color) { }
		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
	}
}

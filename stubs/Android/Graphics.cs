// Android platform stand-in: Android.Graphics (colors, bitmaps sized from the PNG header; drawing on a Canvas draws nothing).
using System;
using System.Globalization;
using System.IO;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
	/// <summary>An ARGB value.</summary>
	public partial struct Color
	{
		readonly int argb;

		Color(int argb)
		{
			this.argb = argb;
		}

		public static Color Black { get { return Rgb(0, 0, 0); } }
		public static Color Cyan { get { return Rgb(0, 255, 255); } }

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color(unchecked((int)0xFF000000) | red << 16 | green << 8 | blue);
		}

		/// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
		public static Color ParseColor(string colorString)
		{
			// Color names such as "red" are rejected here with "Unknown color", unlike Android's
			// ParseColor, which also accepts a set of color names besides the hex forms.
			if (colorString == null || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
				throw new ArgumentException("Unknown color");
			var value = (int)uint.Parse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return new Color(colorString.Length == 7 ? value | unchecked((int)0xFF000000) : value);
		}

		public static implicit operator int(Color color)
		{
			return color.argb;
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
	}

	[Flags]
	public enum SaveFlags
	{
		Matrix = 1,
	}

	public partial class Point : Java.Lang.Object
	{
		public int X;
		public int Y;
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
		/// <summary>The drawable's PNG (Resources/drawable/&lt;name&gt;.png) sized from its header; null when it is not a PNG.</summary>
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

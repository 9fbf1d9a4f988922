/*
 * Draws a horizontal bar thermometer: a background bitmap fitted into the view, and an indicator
 * bitmap stretched horizontally in proportion to the value. Initialize first reads the limits and
 * both bitmaps from layout attributes. OnMeasure takes a fixed share of the screen, OnSizeChanged
 * computes scale and centering, and OnDraw applies them. ShowValue clamps the value and requests a
 * redraw, with no animation.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.OS;
using Android.Runtime;

namespace LanraRio
{
	public class TermometerView : View
	{
		XY<float> 	portraitScreenScale;
		XY<float> 	landscapeScreenScale;

		Paint 		paint;
		Bitmap 		termometerBackground;
		Bitmap 		termometerIndicator;
		float 		pixelXYAspectRatio;

		XY<float> 	scale;
		Translation backgroundTranslation;
		Translation indicatorTranslation;
		Point		indicatorRelativeStart;
		/// <summary>
		/// Current clamped value; starts at MinimumValue.
		/// </summary>
		float		value;
		int			backgroundBitmapResourceId;
		int			indicatorBitmapResourceId;

		/// <summary>
		/// Plain properties: changed limits take effect at the next draw.
		/// </summary>
		public float MinimumValue { get; set; }
		public float MaximumValue { get; set; }
		
		/// <summary>
		/// percent is a fraction: 0.5 on the default -10..120 range gives 55.
		/// </summary>
		public float GetPercentOfScaleValue(float percent)
		{
			return MinimumValue + (MaximumValue - MinimumValue) * percent;
		}

		public TermometerView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize(attrs);
		}

		public TermometerView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize(attrs);
		}

		private void Initialize(IAttributeSet attrs)
		{
			// Attributes are read first because InitializeBitmaps needs the resource ids they set.
			InitializeParameters(attrs);
			scale 					= new XY<float>();
			backgroundTranslation 	= new Translation();
			indicatorTranslation 	= new Translation();
			indicatorRelativeStart 	= new Point();
			InitializePixelAspectRatio();
			InitializePaint();
			InitializeBitmaps();
			InitializeValueSizes();
			value 					= MinimumValue;
		}

		private void InitializeParameters(IAttributeSet attrs)
		{
			var options = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TermometerView);
			try
			{
				MinimumValue 				= options.GetInt(Resource.Styleable.TermometerView_minValue, -10);
				MaximumValue 				= options.GetInt(Resource.Styleable.TermometerView_maxValue, 120);
				backgroundBitmapResourceId 	= options.GetResourceId(Resource.Styleable.TermometerView_backgroundBitmap, Resource.Drawable.temp_engine);
				indicatorBitmapResourceId 	= options.GetResourceId(Resource.Styleable.TermometerView_indicatorBitmap, Resource.Drawable.temp_progress);
			}
			finally
			{
				options.Recycle();
			}
		}
		
		private void InitializeValueSizes()
		{
			// Indicator origin and full stretch are in background-bitmap units, because OnDraw
			// applies them after the background's scale.
			indicatorRelativeStart.X 	= 12;
			indicatorRelativeStart.Y 	= 2;
			// X scale applied to the indicator at MaximumValue.
			termometerIndicatorWidth 	= 248f;
		}

		private void InitializePixelAspectRatio()
		{
			var metrics 			= new DisplayMetrics();
			var windowManager 		= Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
			windowManager.DefaultDisplay.GetMetrics(metrics);
			pixelXYAspectRatio 		= metrics.Xdpi / metrics.Ydpi;
		}

		private void InitializePaint()
		{
			paint 						= new Paint();
			paint.AntiAlias 			= true;
			paint.Dither 				= true;
			paint.FilterBitmap 			= true;
		}

		private void InitializeBitmaps()
		{
			termometerBackground 	= BitmapFactory.DecodeResource(Context.Resources, backgroundBitmapResourceId);
			termometerIndicator 	= BitmapFactory.DecodeResource(Context.Resources, indicatorBitmapResourceId);
		}
		
		public void SetBackgroundBitmap(int bitmapResourceId)
		{
			// Only the bitmap is replaced; scale and centering follow it at the next
			// OnSizeChanged.
			termometerBackground 	= BitmapFactory.DecodeResource(Context.Resources, bitmapResourceId);
		}

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
			var widthMode 	= MeasureSpec.GetMode(widthMeasureSpec);
			var widthSize 	= MeasureSpec.GetSize(widthMeasureSpec);
			var heightMode  = MeasureSpec.GetMode(heightMeasureSpec);
			var heightSize 	= MeasureSpec.GetSize(heightMeasureSpec);
			int width 		= ChooseDimension(widthMode, widthSize);
			int height 		= ChooseDimension(heightMode, heightSize);
			var displayMetrics = new DisplayMetrics();
			var windowManager = Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
			windowManager.DefaultDisplay.GetMetrics(displayMetrics);
			// Both branches give the same shares, so screen height doesn't change the result:
			// portrait takes full width and 6% of the height, landscape 32% and 12%.
			if(displayMetrics.HeightPixels >= 800)
			{
				portraitScreenScale 	= new XY<float>() { X = 1.00f, Y = 0.06f};
				landscapeScreenScale 	= new XY<float>() { X = 0.32f, Y = 0.12f};
			}
			else
			{
				portraitScreenScale 	= new XY<float>() { X = 1.00f, Y = 0.06f};
				landscapeScreenScale	= new XY<float>() { X = 0.32f, Y = 0.12f};
			}
			if(Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
			{
				// Example: a 480x800 portrait screen gives 480x48; the ChooseDimension results
				// above are overwritten.
				width 			= (int)(displayMetrics.WidthPixels  * portraitScreenScale.X);
				height 			= (int)(displayMetrics.HeightPixels * portraitScreenScale.Y);
			}
			else
			{
				width 			= (int)(displayMetrics.WidthPixels  * landscapeScreenScale.X);
				height 			= (int)(displayMetrics.HeightPixels * landscapeScreenScale.Y);
			}
			SetMeasuredDimension(width, height);
		}
		
		/// <summary>
		/// Unspecified mode falls back to 300 px.
		/// </summary>
		private int ChooseDimension (MeasureSpecMode mode, int size)
		{
			if (mode == MeasureSpecMode.AtMost || mode == MeasureSpecMode.Exactly)
			{
				return size;
			}
			else
			{
				return 300;
			}
		}

		protected override void OnSizeChanged (int width, int height, int oldWidth, int oldHeight)
		{
			base.OnSizeChanged (width, height, oldWidth, oldHeight);
			var scaleWithoutCorrectionForPixelAspect = new XY<float>();
			// Each axis is fitted separately and only ever shrunk, never enlarged: a 400x50
			// background in a 480x48 view gets X 1 and Y 0.96.
			if(Width < termometerBackground.Width)
			{
				scaleWithoutCorrectionForPixelAspect.X = (float)Width / termometerBackground.Width;
			}
			else
			{
				scaleWithoutCorrectionForPixelAspect.X = 1f;
			}
			if(Height < termometerBackground.Height)
			{
				scaleWithoutCorrectionForPixelAspect.Y = (float)Height / termometerBackground.Height;
			}
			else
			{
				scaleWithoutCorrectionForPixelAspect.Y = 1f;
			}
			// Pixel-aspect correction goes on Y in portrait and on X in landscape.
			if(Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
			{
				scale.X = scaleWithoutCorrectionForPixelAspect.X;
				scale.Y = pixelXYAspectRatio * scaleWithoutCorrectionForPixelAspect.Y;
			}
			else
			{
				scale.X = pixelXYAspectRatio * scaleWithoutCorrectionForPixelAspect.X;
				scale.Y = scaleWithoutCorrectionForPixelAspect.Y;
			}
			// Centers the background; in the 480-wide example it shifts 40 px right.
			backgroundTranslation.X 	= (int)((Width  - termometerBackground.Width  * scale.X) / 2);
			backgroundTranslation.Y 	= (int)((Height - termometerBackground.Height * scale.Y) / 2);
			// The indicator offset stays fixed in background units whatever the view size.
			indicatorTranslation.X 		= indicatorRelativeStart.X;
			indicatorTranslation.Y 		= indicatorRelativeStart.Y;
		}
		
		float termometerIndicatorWidth;

		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
			canvas.Save(SaveFlags.Matrix);
			canvas.Translate(backgroundTranslation.X, backgroundTranslation.Y);
			canvas.Scale(scale.X, scale.Y);
			canvas.DrawBitmap(termometerBackground, 0, 0, paint);
			// These transforms build on the background's, so the indicator starts 12,2 into the
			// background and stretches from its left edge.
			canvas.Translate(indicatorTranslation.X, indicatorTranslation.Y);
			canvas.Scale(CalculateIndicatorScale(), 1f);
			canvas.DrawBitmap(termometerIndicator, 0, 0, paint);

			canvas.Restore();
		}
		
		public void ShowValue(float showValue)
		{
			// Repeating the stored value skips the redraw; any other value is clamped to the
			// limits.
			if(showValue == value)
			{
				return;
			}
			if(showValue < MinimumValue)
			{
				value = MinimumValue;
			}
			else 
			if(showValue > MaximumValue)
			{
				value = MaximumValue;
			}
			else
			{
				value = showValue;
			}
			Invalidate();
		}

		float CalculateIndicatorScale()
		{
			// Example: on -10..120, value 55 gives 65 * 248 / 130 = 124. Results under 1, as at
			// MinimumValue, become 1, so the indicator keeps its natural width instead of
			// shrinking away.
			var result = (value - MinimumValue) * termometerIndicatorWidth / (MaximumValue - MinimumValue);
			if(result < 1f)
			{
				result = 1f;
			}
			return result;
		}
	}
}

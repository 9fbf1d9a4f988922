/*
 * Draws a dial gauge: a background bitmap scaled to fit the view, and a hand bitmap rotated about
 * the dial's center by an angle derived from the shown value. Initialize reads the limits, bitmap,
 * value scale and motion constants from layout attributes, and sets the hand's pivot and offsets
 * from the gauge bitmap size. OnMeasure sizes the view as a share of the screen, OnSizeChanged
 * derives scale and centering from that size, and OnDraw paints with them. ShowValue sets a target
 * angle and MoveHand animates toward it; each OnDraw advances one step and calls Invalidate until
 * the hand settles.
 */
using System;
using System.Linq;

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
	public class GaugeView : View
	{
		XY<float> 	portraitScreenScale;
		XY<float> 	landscapeScreenScale;

		Paint 		paint;
		Bitmap 		gauge;
		Bitmap 		hand;
		float 		pixelXYAspectRatio;

		XY<float> 	scale;
		XY<int> 	translateGauge;
		XY<int>	 	translateHand;
		XY<int>		rotateHand;
		/// <summary>
		/// Hand bitmap offset, as fractions of the gauge bitmap's width and height; Initialize
		/// turns it into pixels.
		/// </summary>
		XY<float>	handPivotTranslateProportion;
		float		currentHandAngle;	// not normalized
		float		targetHandAngle;

		/// <summary>
		/// Angle drawn for minimumValue; with the 240-degree range, the maximum value lands at 148
		/// degrees.
		/// </summary>
		const float	minimumValueHandAngle = -92.0f;
		const float handAngleRange = 240.0f;

		/// <summary>
		/// Writing these fields directly skips CalculateHandAnglePerValue; the properties below
		/// keep handAnglePerValue in step.
		/// </summary>
		public float minimumValue;
		public float maximumValue;
		/// <summary>
		/// DateTime.MinValue means no animation step is in progress, so the next MoveHand only
		/// stamps the start time.
		/// </summary>
		DateTime	lastHandMoveTime 	= DateTime.MinValue;
		/// <summary>
		/// Speed cap in degrees per 10 ms unit; acceleration stops once velocity reaches it.
		/// </summary>
		float		maxVelocity 		= 5;
		/// <summary>
		/// Fraction of the remaining angle that becomes acceleration for each 10 ms unit.
		/// </summary>
		float 		accelerationFactor 	= 0.1f;

		float		handAnglePerValue;
		float		handVelocity;
		float		handAcceleration;

		float		currentValue;
		
		int			gaugeBitmapResourceId;

		public float MinimumValue
		{
			get
			{
				return minimumValue;
			}
			set
			{
				if(minimumValue != value)
				{
					minimumValue = value;
					CalculateHandAnglePerValue();
				}
			}
		}
		
		public float MaximumValue
		{
			get
			{
				return maximumValue;
			}
			set
			{
				if(maximumValue != value)
				{
					maximumValue = value;
					CalculateHandAnglePerValue();
				}
			}
		}
		
		/// <summary>
		/// percent is a fraction, so 0.5 on the default 0..20 range gives 10.
		/// </summary>
		public float GetPercentOfScaleValue(float percent)
		{
			return minimumValue + (maximumValue - minimumValue) * percent;
		}

		/// <summary>
		/// Divisor ShowValue applies to raw input before clamping; for example, 5000 with
		/// ValueScale 1000 shows 5.
		/// </summary>
		public int ValueScale { get; set; }

		public GaugeView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize(attrs);
		}

		public GaugeView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize(attrs);
		}

		/// <summary>
		/// Order matters: attributes must be read before the angle ratio is computed and the gauge
		/// bitmap decoded, the bitmap must exist before the hand offsets, and ShowValue comes last
		/// because it needs all of them. The hand starts at the minimum angle and minimumValue *
		/// ValueScale is shown, so the target equals the current angle and no animation runs.
		/// </summary>
		private void Initialize(IAttributeSet attrs)
		{
			scale 						= new XY<float>();
			translateGauge 				= new XY<int>();
			rotateHand 					= new XY<int>();
			handPivotTranslateProportion 
										= new XY<float>() { X = 0.32f, Y = 0.155f };			
			InitializeParameters(attrs);
			CalculateHandAnglePerValue();
			paint 						= new Paint();
			paint.AntiAlias 			= true;
			paint.Dither 				= true;
			paint.FilterBitmap 			= true;
			gauge 						= BitmapFactory.DecodeResource(Context.Resources, gaugeBitmapResourceId);
			hand 						= BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.hand);
			var displayMetrics = new DisplayMetrics();
			var windowManager = Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
			windowManager.DefaultDisplay.GetMetrics(displayMetrics);
			// Xdpi/Ydpi corrects for non-square pixels; OnSizeChanged multiplies one axis by it.
			pixelXYAspectRatio 			= displayMetrics.Xdpi / displayMetrics.Ydpi;			
			translateHand 				= new XY<int>();
			translateHand.X 			= (int)(gauge.Width  * handPivotTranslateProportion.X);
			translateHand.Y 			= (int)(gauge.Height * handPivotTranslateProportion.Y);
			// Rotation pivot is the gauge bitmap's center, in unscaled bitmap coordinates.
			rotateHand.X 				= gauge.Width / 2;
			rotateHand.Y 				= gauge.Height / 2;
			currentHandAngle			= minimumValueHandAngle;
			ShowValue(minimumValue * ValueScale);
		}
		
		private void CalculateHandAnglePerValue()
		{
			// Degrees per unit of value: the default 0..20 range gives 240 / 20 = 12.
			handAnglePerValue = handAngleRange / (maximumValue - minimumValue);
		}

		private void InitializeParameters(IAttributeSet attrs)
		{
			var options = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TermometerView);
			try
			{
				minimumValue 				= options.GetInt(Resource.Styleable.TermometerView_minValue, 0);
				maximumValue 				= options.GetInt(Resource.Styleable.TermometerView_maxValue, 20);
				gaugeBitmapResourceId 		= options.GetResourceId(Resource.Styleable.TermometerView_backgroundBitmap, Resource.Drawable.rpm);
				ValueScale 					= options.GetInt(Resource.Styleable.TermometerView_valueScale, 1);
				maxVelocity 				= options.GetFloat(Resource.Styleable.TermometerView_maxVelocity, 5.0f);
				accelerationFactor 			= options.GetFloat(Resource.Styleable.TermometerView_accelerationFactor, 0.1f);
			}
			finally
			{
				options.Recycle();
			}
		}
		
		/// <summary>
		/// Only the bitmap changes here. Hand offsets and pivot keep the values Initialize computed
		/// from the earlier bitmap, and scale and centering are recomputed only at the next
		/// OnSizeChanged.
		/// </summary>
		public void SetBackgroundBitmap(int gaugeBitmapResourceId)
		{
			gauge 						= BitmapFactory.DecodeResource(Context.Resources, gaugeBitmapResourceId);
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
			// The sizes from ChooseDimension are replaced below by a share of the display; screens
			// 800 px or taller get a slightly larger portrait height share.
			if(displayMetrics.HeightPixels >= 800)
			{
				portraitScreenScale = new XY<float>() { X = 0.50f, Y = 0.21f};
				landscapeScreenScale = new XY<float>() { X = 0.23f, Y = 0.44f};
			}
			else
			{
				portraitScreenScale = new XY<float>() { X = 0.50f, Y = 0.19f};
				landscapeScreenScale = new XY<float>() { X = 0.23f, Y = 0.44f};
			}
			if(Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
			{
				// Example: a 480x800 portrait screen gives 240x168.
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

		protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged (w, h, oldw, oldh);
			// Both axes are fitted to the smaller view side, and the gauge is only ever shrunk,
			// never enlarged.
			var smallerSize = Math.Min(Width, Height);
			var scaleWithoutCorrectionForPixelAspect = new XY<float>();
			if(smallerSize < gauge.Width)
			{
				scaleWithoutCorrectionForPixelAspect.X = (float)smallerSize / gauge.Width;
			}
			else
			{
				scaleWithoutCorrectionForPixelAspect.X = 1f;
			}
			if(smallerSize < gauge.Height)
			{
				scaleWithoutCorrectionForPixelAspect.Y = (float)smallerSize / gauge.Height;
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
			// Centers the scaled gauge: a 300x300 bitmap in a 240x168 view scales by 0.56 (with
			// aspect ratio 1) and shifts 36 px horizontally and 0 vertically.
			translateGauge.X 		= (int)((Width - gauge.Width * scale.X) / 2f);
			translateGauge.Y 		= (int)((Height - gauge.Height * scale.Y) / 2f);
		}

		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
			canvas.Save(SaveFlags.Matrix);
			canvas.Translate(translateGauge.X, translateGauge.Y);
			canvas.Scale(scale.X, scale.Y);
			canvas.DrawBitmap(gauge, 0, 0, paint);

			// Rotation and translation stack on the gauge's translate and scale, so the hand is
			// placed in unscaled gauge-bitmap coordinates and turned about the dial center;
			// Restore undoes all of it.
			canvas.Rotate(currentHandAngle, rotateHand.X, rotateHand.Y);
			canvas.Translate(translateHand.X, translateHand.Y);
			canvas.DrawBitmap(hand, 0, 0, paint);
			canvas.Restore();
			// Advancing the animation after drawing keeps MoveHand's Invalidate loop running frame
			// by frame.
			MoveHand();
		}
		
		public void ShowValue(float showValue)
		{
			// Input is divided by ValueScale, clamped to the limits, then mapped to an angle:
			// value 10 on 0..20 gives -92 + 10 * 12 = 28 degrees.
			currentValue = showValue / ValueScale;
			if(currentValue < minimumValue)
			{
				currentValue = minimumValue;
			}
			else
			if(currentValue > maximumValue)
			{
				currentValue = maximumValue;
			}
			targetHandAngle = minimumValueHandAngle + (currentValue - minimumValue) * handAnglePerValue;
			MoveHand();
		}
		
		/// <summary>
		/// Spring-like step: while speed is under maxVelocity, acceleration is proportional to the
		/// remaining angle, and elapsed time is counted in 10 ms units.
		/// </summary>
		void MoveHand()
		{
			if(!HandNeedsToMove())
			{
				return;
			}
			if(lastHandMoveTime != DateTime.MinValue)
			{
				var currentTime = DateTime.Now;
				var elapsedTime = (float)currentTime.Subtract(lastHandMoveTime).TotalMilliseconds / 10f;
				var velocitySign = Math.Sign(handVelocity);
				if(Math.Abs(handVelocity) < maxVelocity)
				{
					handAcceleration = accelerationFactor * (targetHandAngle - currentHandAngle);
				}
				else
				{
					handAcceleration = 0f;
				}
				currentHandAngle += handVelocity * elapsedTime;
				handVelocity 	 += handAcceleration * elapsedTime;
				// Multiplying by the velocity's sign tests whether the hand has passed the target
				// in its direction of travel (for upward motion, also when within 0.01 of it). The
				// hand then snaps to the target and the motion state resets. With zero velocity
				// the test is false.
				if((targetHandAngle - currentHandAngle) * velocitySign < 0.01f * velocitySign)
				{
					currentHandAngle = targetHandAngle;
					handVelocity = 0f;
					handAcceleration = 0f;
					lastHandMoveTime = DateTime.MinValue;
				}
				else
				{
					lastHandMoveTime = DateTime.Now;
				}
				Invalidate();
			}
			else
			{
				// The first call only stamps the time. The recursive call then sees about zero
				// elapsed time and just schedules a redraw, so real movement starts on the next
				// frame.
				lastHandMoveTime = DateTime.Now;
				MoveHand();
			}
		}
		
		bool HandNeedsToMove()
		{
			// 0.01-degree tolerance; within it, the hand counts as settled.
			return Math.Abs(currentHandAngle - targetHandAngle) > 0.01f;
		}
	}
}

/*
 * Draws a scrolling bar chart of up to 128 float values on a black background, each as a green
 * vertical line rising from the bottom edge. Callers push values one at a time through AddValue,
 * which also sets the min and max used for scaling and asks for a redraw. Reset clears the buffer
 * and the bounds. The view sizes itself to the full display width and a fixed share of the display
 * height, whatever the layout asks for.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace LanraRio
{
	public class ChartView : View
	{
		private Paint paint;
		private int dataSpectrumMaxLength;
		private int dataSpectrumIndex;
		private float[] dataSpectrum;
		private float minValue;
		private float maxValue;		

		public ChartView (Context context, IAttributeSet attrs) 
			: base (context, attrs)
		{
			Initialize();	
		}
		
		public ChartView (Context context, IAttributeSet attrs, int defStyle) 
			: base (context, attrs, defStyle)
		{
			Initialize();		
		}
		
		private void Initialize()
		{
			dataSpectrumMaxLength = 128;
			dataSpectrum = new float[dataSpectrumMaxLength];
			Reset ();
			
			paint = new Paint ();
			paint.AntiAlias = true;
			paint.Dither = true;   
			paint.FilterBitmap = true;
		}
		
		protected override void OnDraw (Canvas canvas)
		{		
			base.OnDraw (canvas);	
			
			canvas.DrawColor (Color.Black);
		
			if (dataSpectrum == null) {
				return;
			}
			
			// Each buffer slot gets one line, spaced evenly: with Width 640, x is 5 pixels. A
			// line's height is Height scaled by the value's offset from minValue over the range,
			// so with Height 200, range 0 to 20 and value 10 the line reaches 100 pixels above the
			// bottom.
			float x = (float) Width / dataSpectrumMaxLength;
			float y = Height / (maxValue - minValue);
			
			paint.Color = Color.ParseColor ("#00FF00");
	
			for (int i = 0; i < dataSpectrumMaxLength; i++) {
				canvas.DrawLine (x * i, Height, x * i, Height - y * (dataSpectrum [i] - minValue), paint);
			}
		}
		
		public void Reset ()
		{ 
			minValue = 0;
			maxValue = 0;
			
			dataSpectrumIndex = 0;
			for (int i = 0; i < dataSpectrumMaxLength; i++) {
				dataSpectrum [i] = 0;
			}
		}
		
		public void AddValue (float spectrumData, float minValue, float maxValue)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
			
			// Once all 128 slots are filled, each further value shifts the buffer left by one,
			// dropping the oldest, and is written to the last slot, so the chart scrolls.
			if (dataSpectrumIndex >= dataSpectrumMaxLength) {
				for (int i = 0; i < dataSpectrumMaxLength - 1; i++) {
					dataSpectrum [i] = dataSpectrum [i + 1];
				}
				dataSpectrumIndex = dataSpectrumMaxLength - 1;
			}

			dataSpectrum [dataSpectrumIndex] = spectrumData;			
			dataSpectrumIndex++;		
			Invalidate ();
		}		
		
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure (widthMeasureSpec, heightMeasureSpec);

			MeasureSpecMode widthMode = View.MeasureSpec.GetMode (widthMeasureSpec);
			int widthSize = View.MeasureSpec.GetSize (widthMeasureSpec);

			MeasureSpecMode heightMode = View.MeasureSpec.GetMode (heightMeasureSpec);
			int heightSize = View.MeasureSpec.GetSize (heightMeasureSpec);

			int width = ChooseDimension (widthMode, widthSize);
			int height = ChooseDimension (heightMode, heightSize);			
			
			DisplayMetrics displayMetrics = new DisplayMetrics ();            			

			var windowManager = Context.GetSystemService (Context.WindowService).JavaCast<IWindowManager>(); 			
	        windowManager.DefaultDisplay.GetMetrics (displayMetrics);			
			
			// Portrait gets 20 percent of the display height and landscape 10 percent, so a
			// 1920-pixel-tall portrait display gives 384.
			if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait) {
				width = displayMetrics.WidthPixels;				
				height = (int) (0.2 * displayMetrics.HeightPixels);
			} else {
				width = displayMetrics.WidthPixels;				
				height = (int) (0.1 * displayMetrics.HeightPixels);
			}
				
			SetMeasuredDimension (width, height);
		}

		private int ChooseDimension(MeasureSpecMode mode, int size)
		{
		    if (mode == MeasureSpecMode.AtMost || mode == MeasureSpecMode.Exactly) {
				return size;
			} else { // (mode == MeasureSpecMode.Unspecified)
		        return 300;
		    }
		}
		
	}
}

// Stand-in for Steema TeeChart's chart view (Steema.TeeChart): the members AfrChartActivity calls; it draws nothing.
using System;
using Android.Content;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart
{
	public class TChart : Android.Views.View
	{
		public Chart Chart { get; private set; }
		public Header Header { get; private set; }
		public Legend Legend { get; private set; }
		public SeriesCollection Series { get; private set; }
		public Zoom Zoom { get; private set; }

		public TChart(Context context) : base(context)
		{
			Chart = new Chart();
			Header = new Header();
			Legend = new Legend();
			Series = new SeriesCollection();
			Zoom = new Zoom();
		}
	}

	public class Chart
	{
	}

	public class Header
	{
		public bool Visible { get; set; }
	}

	public class Legend
	{
		public LegendAlignments Alignment { get; set; }
	}

	public enum LegendAlignments
	{
		Bottom
	}

	public class Zoom
	{
		public ZoomStyles Style { get; set; }
	}

	public enum ZoomStyles
	{
		Classic
	}

	public static class Utils
	{
		/// <summary>
		/// Only the base series type is listed here, where TeeChart lists its many styles, so any
		/// index but 0 throws.
		/// </summary>
		public static readonly Type[] SeriesTypesOf = { typeof(Series) };
	}
}

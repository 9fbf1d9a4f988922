// Stand-in for Steema TeeChart's series (Steema.TeeChart.Styles): a series keeps the points added to it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steema.TeeChart.Styles
{
	public class Series
	{
		public string Title { get; set; }
		public List<double> XValues { get; private set; }
		public List<double> YValues { get; private set; }
		public int Count { get { lock (XValues) return XValues.Count; } }

		public Series()
		{
			XValues = new List<double>();
			YValues = new List<double>();
		}

		public int Add(double x, double y)
		{
			lock (XValues)
			{
				XValues.Add(x);
				YValues.Add(y);
				return XValues.Count - 1;
			}
		}

		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}

		/// <summary>Stand-in: the title and the points, "(x, y)" each, for the host to print.</summary>
		public override string ToString()
		{
			lock (XValues)
				return Title + ":" + string.Concat(XValues.Select((x, i) => " (" + x + ", " + YValues[i] + ")"));
		}
	}

	public class SeriesCollection
	{
		private readonly List<Series> series = new List<Series>();

		public int Count { get { return series.Count; } }
		public Series this[int index] { get { return series[index]; } }

		public Series Add(Type seriesType)
		{
			var added = (Series)Activator.CreateInstance(seriesType);
			series.Add(added);
			return added;
		}
	}
}

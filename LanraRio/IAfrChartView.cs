/*
 * Chart view contract: a Created event plus batched adding of AFR, RPM and time points.
 */
using System;
namespace LanraRio
{
	public interface IAfrChartView
	{
	    event Action Created;

	    void BeginAddingPoints();
	    void AddPoint(float afr, float rpm, float time);
	    void FinishAddingPoints();
	}
}

/*
 * Transfer phases a progress report can name: sending, server processing and retrieving.
 */
namespace LanraRio
{
	public enum ProgressState
	{
		Sending,

		ServerProcessing,

		Retrieving
	}
}

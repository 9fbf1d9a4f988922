/*
 * Exposes a request identifier, a response length and a progress callback for tracking a transfer.
 */
namespace LanraRio
{
	public interface IProxyProgressExtension
	{
		string RequestGuid { get; set; }

		long ResponseContentLength { get; }

		ProgressDelegate Callback { get; }
	}
}

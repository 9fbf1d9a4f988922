/*
 * Callback signature for progress reports, taking a sender and progress event arguments.
 */
namespace LanraRio
{
	public delegate void ProgressDelegate (object sender, ProgressEventArgs e);
}

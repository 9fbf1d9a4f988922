namespace LanraRio
{
	public interface IInternetConnection
	{
		// Test if the internet connection is available
		bool IsAvailable ();
	}
}

namespace LanraRio
{
	/// <summary>
	/// Reasons the online location feature cannot start.
	/// </summary>
	public enum OnlineLocationInquirerFailureReason
	{
		// Do not have the Google Play location service
		NoProvider,

		// Do not have the 'online location' role
		NoRole,

		// No internet connection
		NoInternetConnection
	}
}

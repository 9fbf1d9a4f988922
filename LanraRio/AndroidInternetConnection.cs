/*
 * Reports connectivity through an Android ConnectivityManager, which must be assigned before
 * IsAvailable is called, and on construction adds a process-wide callback that accepts a server
 * certificate only when no SSL policy errors were found.
 */
using Android.Net;

namespace LanraRio
{
	public class AndroidInternetConnection : IInternetConnection
	{
		public ConnectivityManager ConnectivityManager
		{
			set
			{
				connectivityManager = value;
			}
		}
		ConnectivityManager connectivityManager;
		
		public AndroidInternetConnection()
		{
			SetServerCertificateValidationCallback();
		}
		
		public bool IsAvailable()
		{
			NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
			// A null ActiveNetworkInfo means there is no active network, so it counts as
			// unavailable.
			if (networkInfo != null && networkInfo.IsConnected)
			{
				return true;
			}
			return false;
		}
		
        private void SetServerCertificateValidationCallback()
        {
            System.Net.ServicePointManager.ServerCertificateValidationCallback +=
                    ( se, cert, chain, sslerror ) =>
                    {
                        return sslerror == System.Net.Security.SslPolicyErrors.None;
                    };
        }
	}
}

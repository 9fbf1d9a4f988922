/*
 * Wraps the SOAP client for the app's log upload, account and device calls, reporting failures
 * through events instead of throwing. Each service call first creates the client lazily, then
 * converts CyraNor and LanraRio values to proxy types and back through WebServiceConverter. When a
 * call fails, the shared client is dropped so the next call builds a new one, the message goes to
 * ExceptionOccurred, and the method returns null or false. Upload progress during SaveUserLog is
 * relayed through ProgressUpdated.
 */
using System;
using System.Collections.Generic;

using CyraNor;

using LanraRio.LanraRioServerService;
using System.Linq;

namespace LanraRio
{
    public class Server
    {
        public event Action<Int32, Int64, ProgressState> ProgressUpdated;
        public event Action<string> ExceptionOccurred;
        public event Action InternetConnectionRequired;

        WebService webService;
		IInternetConnection internetConnection;

        public Server()
        {
            this.webService = null;
        }

        #region Interaction methods

        /// <summary>
        /// The client built here is reused by every later call until a failure sets webService back
        /// to null.
        /// </summary>
        void CreateWebServiceIfNotCreated()
        {
            if (webService == null)
            {
                // LANRARIO_SERVER_URL, when given, points the app at another server.
                string url = Environment.GetEnvironmentVariable("LANRARIO_SERVER_URL");
                webService = url == null ? new WebService() : new WebService(url);
            }
        }

        public List<CyraNor.RemoteDevice> UpdateDeviceStatusAndGetDevices(CyraNor.UserWithRoles user, LanraRioServerService.RemoteDevice remoteDevice)
        {
            try
            {
                CreateWebServiceIfNotCreated();
                // The proxy returns an array, which is turned into a list and converted to CyraNor
                // devices; from user only the password is sent.
                return WebServiceConverter.Convert(webService.UpdateDeviceStatusAndGetDevices(remoteDevice, user.Password).ToList());
            }
            catch (Exception ex)
            {
                // Discarding the client makes CreateWebServiceIfNotCreated build a fresh one on
                // the next call instead of reusing one that just failed.
                webService = null;
                FireExceptionOccurred(ex.Message);
                return null;
            }
        }
		
		/// <summary>
		/// Check if intenet is available or ask auser to establish a connection
		/// </summary>
		/// <returns>true if Internet connection is available, false otherwise</returns>
		public bool IsInternetAvailableElseRequire()
		{
			// internetConnection is only ever assigned through the InternetConnection setter, so
			// that setter must run before this method.
			if (internetConnection.IsAvailable()) 
			{
				return true;
			}
			else
			{

				if (InternetConnectionRequired != null)
                {
                    InternetConnectionRequired();
                }
				return false;
			}
		}

		public Boolean SaveUserLog(CyraNor.UserWithRoles user, Log log)
        {
            CreateWebServiceIfNotCreated();
            
            // The handler is attached only for the duration of SaveLog and detached on both paths,
            // so repeated saves do not stack handlers; a new delegate with the same target and
            // method removes the earlier one.
            this.webService.progressDelegate += new ProgressDelegate(this.ProgressUpdate);

            try
            {
                webService.SaveLog(user.UserName, user.Password, WebServiceConverter.Convert(log));
				
                webService.progressDelegate -= new ProgressDelegate(this.ProgressUpdate);
                return true;
            }
            catch (Exception ex)
            {
                this.webService.progressDelegate -= new ProgressDelegate(this.ProgressUpdate);
                this.webService = null;
                FireExceptionOccurred(ex.Message);
                return false;
            }
        }

        void FireExceptionOccurred(string errorMessage)
        {
            if (ExceptionOccurred != null)
            {
                ExceptionOccurred(errorMessage);
            }
        }

        /// <summary>
        /// Flattens the event args into the three values ProgressUpdated carries; Guid is not
        /// passed on.
        /// </summary>
        void ProgressUpdate(object sender, ProgressEventArgs e)
        {
            if (ProgressUpdated != null)
            {
                ProgressUpdated(e.ProcessedSize, e.TotalSize, e.State);
            }
        }

        public Boolean RegisterNewAccount(ref CyraNor.UserWithRoles userWithRoles, LanraRio.Configuration configuration)
        {
            try
            {
                CreateWebServiceIfNotCreated();
                // userWithRoles is replaced only once the service has returned, so on failure the
                // caller keeps the reference it passed in.
                userWithRoles = WebServiceConverter.Convert(webService.RegisterNewAccount2(WebServiceConverter.Convert(userWithRoles), WebServiceConverter.Convert(configuration)));
                return true;
            }
            catch (Exception ex)
            {
                webService = null;
                FireExceptionOccurred(ex.Message);
                return false;
            }
        }

        public Boolean ValidateUser(ref CyraNor.UserWithRoles userWithRoles, LanraRio.Configuration configuration)
        {
            try
            {
                CreateWebServiceIfNotCreated();
                // Credentials and configuration travel together; on success the server's reply,
                // including its Error and Message fields, becomes the caller's user.
                userWithRoles = WebServiceConverter.Convert(webService.ValidateUser2(WebServiceConverter.Convert(userWithRoles), WebServiceConverter.Convert(configuration)));
                return true;
            }
            catch (Exception ex)
            {
                webService = null;
                FireExceptionOccurred(ex.Message);
                return false;
            }
        }

        #endregion

        public IInternetConnection InternetConnection { set { internetConnection = value; } }
    }
}

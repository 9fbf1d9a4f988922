/*
 * Tracks the current user and their roles. It loads them from a data repository when one is
 * assigned and saves them after each successful server call. Sign-in, registration and role
 * verification each run on a new thread. That thread sets configuration.UserName, calls the
 * server, and then raises progress and result events or a callback itself. Roles stay valid for 24
 * hours after the last refresh, and they become invalid if the clock appears to have moved
 * backwards. Server and Configuration must be set before these calls.
 */
using System;
using System.Threading;
using CyraNor;

namespace LanraRio
{
	public class UserManager : IUserManager
	{
		public event Action Changed;
		public event Action SignInRequired;
		public event Action<string, string> SignInStarted;
		public event Action SignInStopped;
		public event Action SignInSuccess;
		public event Action<UserWithRoles> SignInFailed;
		public event Action<string, string> RegisterStarted;
		public event Action RegisterStopped;
		public event Action RegisterSuccess;
		public event Action<UserWithRoles> RegisterFailed;
		
		IDataRepository dataRepository;
		Server server;
		Configuration configuration;
		TimeSpan rolesValidityTimeSpan;
		
		public IDataRepository DataRepository
		{
			set
			{
				dataRepository = value;
				// Assigning the repository loads the stored user and times at once and raises
				// Changed, so the repository must be non-null.
				GetUserFromDataRepository();
			}
		}
		
		public Server Server
		{
			set
			{
				server = value;
			}
		}
		
		public Configuration Configuration
		{
			set
			{
				configuration = value;
			}
		}
		
		public UserWithRoles User { get; private set; }
		public readonly string UserNameId = "UserName";
		public readonly string PasswordId = "Password";
		public readonly string SavePasswordId = "SavePassword";
		public readonly string RoleId = "Role";
		public readonly string LastRolesRefreshTimeId = "LastRolesRefreshTime";
		public readonly string LastRolesValidityCheckTimeId = "LastRolesValidityCheckTime";
		public DateTime LastRolesRefreshTime { get; set; }
		public DateTime LastRolesValidityCheckTime { get; set; }
		
		public UserManager ()
		{
			User = new UserWithRoles();
			rolesValidityTimeSpan = new TimeSpan(24, 0, 0); // Roles will persist for one day.
		}
		
		void GetUserFromDataRepository()
		{
			dataRepository.GetUserRolesAndValidityTimes(this);
			FireChanged();
		}
		
		public bool UserAvailable
		{
			get
			{
				return (User.UserName != "");
			}
		}
		
		public bool UserSignedIn
		{
			get
			{
				return (User.Password != "");
			}
		}
		
		/// <summary>
		/// When not signed in, this raises SignInRequired if anyone has subscribed, then returns
		/// false.
		/// </summary>
		public bool IsUserSignedInElseRequire()
		{
			if (UserSignedIn)
				return true;
			if (SignInRequired != null)
				SignInRequired();
			return false;
		}
		
		/// <summary>
		/// Stamps both times with the current moment, which starts a fresh 24-hour validity window,
		/// and then persists the user and the times.
		/// </summary>
		void SaveUser(UserWithRoles userWithRoles)
		{
			User = userWithRoles;
			LastRolesRefreshTime = DateTime.Now;
			LastRolesValidityCheckTime = DateTime.Now;
			dataRepository.SaveUserRolesAndValidityTimes(this);
		}
		
		/// <summary>
		/// Appends the role's string form to RoleId, which gives one storage key per role.
		/// </summary>
		public string GetRoleKey(RoleName roleName)
		{
			return RoleId + roleName;
		}
		
		public bool UserIsInRole(RoleName roleName)
		{
			// The check time is stamped first, so SystemClockWasPutBack compares against this
			// moment on later calls.
			LastRolesValidityCheckTime = DateTime.Now;
			if (RolesValidityExpired || !User.IsInRole(roleName))
				return false;
			return true;
		}
		
		/// <summary>
		/// For example, if the last check was at 10:00 and the clock now reads 09:00, this returns
		/// true and the roles count as expired.
		/// </summary>
		bool SystemClockWasPutBack()
		{
			return DateTime.Now < LastRolesValidityCheckTime || DateTime.Now < LastRolesRefreshTime;
		}
		
		public bool RolesValidityExpired
		{
			get
			{
				// For example, roles refreshed at 08:00 expire once the clock passes 08:00 on the
				// next day.
				return (DateTime.Now > LastRolesRefreshTime.Add(rolesValidityTimeSpan) ||
				        SystemClockWasPutBack());
			}
		}
		
		void FireChanged()
		{
			if (Changed != null)
				Changed();
		}
		
		/// <summary>
		/// Returns at once, and results arrive only through events, whose handlers run on the
		/// worker thread.
		/// </summary>
		public void SignIn(UserWithRoles user)
		{
			(new Thread(new ParameterizedThreadStart(SignInThread))).Start(user);
		}
		
		void SignInThread(object userObject)
		{
			var user = (UserWithRoles)userObject;
			configuration.UserName = user.UserName;
			FireSignInStarted();
			// ValidateUser may replace user through ref. Success needs both a true result and no
			// Error flag.
			bool success = server.ValidateUser(ref user, configuration);
			FireSignInStopped();
        	if (success && !user.Error)
        	{
        		// The user is saved before Changed and SignInSuccess are raised, so handlers see
        		// the new User.
        		SaveUser(user);
        		FireChanged();
    			FireSignInSuccess();
        	}
        	else
        	{
    			FireSignInFailed(user);
        	}
		}
		
		void FireSignInStarted()
		{
			if (SignInStarted != null)
			{
				SignInStarted(CyraNor.Properties.Resources.ViewSignInProgressTitle,
				              CyraNor.Properties.Resources.ViewSignInProgressMessage);
			}
		}
		
		void FireSignInStopped()
		{
			if (SignInStopped != null)
				SignInStopped();
		}
        
        void FireSignInSuccess()
        {
        	if (SignInSuccess != null)
        		SignInSuccess();
        }
        
        void FireSignInFailed(UserWithRoles userWithRoles)
        {
        	if (SignInFailed != null)
        		SignInFailed(userWithRoles);
        }
		
		/// <summary>
		/// The callback receives whether the user is in the role and whether server validation
		/// succeeded.
		/// </summary>
		public void VerifyRoleWithServer(RoleName roleName, Action<bool, bool> Callback)
		{
			(new Thread(new ParameterizedThreadStart(VerifyRoleWithServerThread)))
				.Start(new object[] { roleName, Callback });
		}
		
		void VerifyRoleWithServerThread(object parameters)
		{
			var roleName = (RoleName)((object[])parameters)[0];
			var Callback = (Action<bool, bool>)((object[])parameters)[1];
			LastRolesValidityCheckTime = DateTime.Now;
			// Without internet access, the answer comes from the cached roles and is reported as
			// not validated.
			if (server.IsInternetAvailableElseRequire())
			{
				FireSignInStarted();
				// Revalidates the stored credentials of the current user.
				var user = User;
				configuration.UserName = user.UserName;
				bool success = server.ValidateUser(ref user, configuration);
				FireSignInStopped();
	        	if (success && !user.Error)
	        	{
	        		SaveUser(user);
	        		FireChanged();
	        		// Because SaveUser has just reset the refresh time, this checks the freshly
	        		// returned roles.
	        		Callback(UserIsInRole(roleName), true);
	        	}
	        	else
					Callback(UserIsInRole(roleName), false);
			}
			else
				Callback(UserIsInRole(roleName), false);
		}
		
		public void Register(UserWithRoles user)
		{
			(new Thread(new ParameterizedThreadStart(RegisterThread))).Start(user);
		}
		
		void RegisterThread(object userObject)
		{
			var user = (UserWithRoles)userObject;
			configuration.UserName = user.UserName;
			FireRegisterStarted();
			var success = server.RegisterNewAccount(ref user, configuration);
			FireRegisterStopped();
        	if (success)
        	{
        		// On success, the new account becomes the current user, just as after a sign-in.
        		SaveUser(user);
        		FireChanged();
    			FireRegisterSuccess();
        	}
        	else
        	{
    			FireRegisterFailed(user);
        	}   
		}
		
		void FireRegisterStarted()
		{
			if (RegisterStarted != null)
			{
				RegisterStarted(CyraNor.Properties.Resources.ViewRegisterProgressTitle,
				                CyraNor.Properties.Resources.ViewRegisterProgressMessage);
			}
		}
		
		void FireRegisterStopped()
		{
			if (RegisterStopped != null)
				RegisterStopped();
		}
        
        void FireRegisterSuccess()
        {
        	if (RegisterSuccess != null)
        		RegisterSuccess();
        }
        
        void FireRegisterFailed(UserWithRoles userWithRoles)
        {
        	if (RegisterFailed != null)
        		RegisterFailed(userWithRoles);
        }
	}
}

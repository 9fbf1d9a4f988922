/*
 * Connects a registration view to the user manager. View events start a registration or switch to
 * sign-in. The manager's started, stopped, success and failed events show or dismiss progress,
 * close the view or show the failure message. On creation, the view's save-password box is filled
 * from the manager's current user.
 */
using CyraNor;

namespace LanraRio
{
	public class RegisterController
	{
		private IRegisterView view;
		private UserManager userManager;
		
		/// <summary>
		/// Subscribes to the view and the user manager once at construction, and lets go of the
		/// user manager when the view is destroyed, since the manager outlives it.
		/// </summary>
		public RegisterController (RegisterActivity activity, UserManager userManager)
		{
			view = activity;
			view.Created += HandleViewCreated;
			view.Register += HandleViewRegister;
			view.SignIn += HandleViewSignIn;
			view.Destroyed += HandleViewDestroyed;
				
			this.userManager = userManager;
			userManager.RegisterStarted += HandleRegisterStarted;
			userManager.RegisterStopped += HandleRegisterStopped;
			userManager.RegisterSuccess += HandleRegisterSuccess;
			userManager.RegisterFailed += HandleRegisterFailed;
		}

		/// <summary>
		/// Sign-in is opened first, then this view closes with an OK result.
		/// </summary>
		private void HandleViewSignIn ()
		{			
			view.ShowSignInView ();
			view.Close ();
		}

		private void HandleViewDestroyed ()
		{
			// Only the manager subscriptions are removed, since the manager holds references back
			// to this controller through them.
			userManager.RegisterStarted -= HandleRegisterStarted;
			userManager.RegisterStopped -= HandleRegisterStopped;
			userManager.RegisterSuccess -= HandleRegisterSuccess;
			userManager.RegisterFailed -= HandleRegisterFailed;
		}

		private void HandleViewRegister (UserWithRoles user)
		{			
			userManager.Register (user);
		}
		
		private void HandleViewCreated ()
		{ 
			view.SetUserControlValues (userManager.User);			
		}
		
		private void HandleRegisterFailed (UserWithRoles userWithRoles)
		{ 
			view.SetRegisterStatusText (userWithRoles.Message);
		}
		
		private void HandleRegisterSuccess ()
		{ 
			view.Close ();
		}
		
		private void HandleRegisterStopped ()
		{ 
			view.DismissProgressDialog ();
		}
		
		private void HandleRegisterStarted (string title, string message)
		{ 
			view.ShowProgressDialog (title, message);
		}
	}
}

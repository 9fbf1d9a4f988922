/*
 * Connects a sign-in view to a UserManager: view actions become manager calls, and manager sign-in
 * events become view updates such as the progress dialog, status text and closing.
 */
using Android.App;

using CyraNor;

namespace LanraRio
{
	public class SignInController
	{
		ISignInView view;
		UserManager	userManager;
		
		/// <summary>
		/// The constructor subscribes to both view and manager events. The manager outlives the
		/// view, so its events are let go when the view is destroyed.
		/// </summary>
		public SignInController(SignInActivity activity, UserManager userManager)
		{
			view = activity;
			
			view.Created 	+= HandleViewCreated;
			view.SignIn 	+= HandleViewSignIn;
			view.Register	+= HandleViewRegister;
			view.Destroyed	+= HandleViewDestroyed;
			
			this.userManager = userManager;
			userManager.SignInStarted += HandleSignInStarted;
			userManager.SignInStopped += HandleSignInStopped;
			userManager.SignInSuccess += HandleSignInSuccess;
			userManager.SignInFailed  += HandleSignInFailed;
		}

		void HandleViewDestroyed()
		{
			userManager.SignInStarted -= HandleSignInStarted;
			userManager.SignInStopped -= HandleSignInStopped;
			userManager.SignInSuccess -= HandleSignInSuccess;
			userManager.SignInFailed  -= HandleSignInFailed;
		}

		void HandleViewRegister()
		{
			view.ShowRegisterView();
			// Registering replaces sign-in: the register screen opens and this view closes.
			view.Close();
		}
		
		void HandleSignInFailed(UserWithRoles user)
		{
			// The failure text comes from the user object the manager passes back.
			view.SetLoginStatusText(user.Message);
		}

		void HandleSignInSuccess()
		{
			view.Close();
		}

		void HandleSignInStopped()
		{
			view.DismissProgressDialog();
		}

		void HandleSignInStarted(string title, string message)
		{
			view.ShowProgressDialog(title, message);
		}

		void HandleViewSignIn(UserWithRoles user)
		{
			userManager.SignIn(user);
		}

		void HandleViewCreated()
		{
			// Prefills the fields from the manager's current user, including the saved password.
			view.SetUserControlValues(userManager.User);
		}
	}
}

/*
 * Sign-in screen contract that mirrors the registration view, raising SignIn with user data and
 * switching to registration on request.
 */
using System;
using CyraNor;

namespace LanraRio
{
	public interface ISignInView
	{
		event Action Created;

		event Action<UserWithRoles> SignIn;

		event Action Register;
		event Action Destroyed;

		void SetUserControlValues (UserWithRoles user);

		void SetLoginStatusText (string loginStatusText);

		void ShowProgressDialog (string title, string message);

		void DismissProgressDialog ();

		void ShowRegisterView ();

		void Close ();
	}
}

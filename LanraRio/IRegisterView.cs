/*
 * Registration screen contract that raises Register with user data, can switch to sign-in, and
 * shows status text and a progress dialog.
 */
using System;
using CyraNor;

namespace LanraRio
{
	public interface IRegisterView
	{
		event Action Created;

		event Action<UserWithRoles> Register;

		event Action SignIn;
		event Action Destroyed;

		void SetUserControlValues (UserWithRoles user);

		void SetRegisterStatusText (string registerStatusText);

		void ShowProgressDialog (string title, string message);

		void DismissProgressDialog ();

		void ShowSignInView ();

		void Close ();
	}
}

/*
 * Checks sign-in and registration input in a fixed order and stops at the first failing rule,
 * whose message is left in ErrorMessage; a passing check does not clear an earlier message.
 */
using System;
using System.Text.RegularExpressions;

using CyraNor;

namespace LanraRio
{
	public class UserInputDataValidator
	{
		public string ErrorMessage { get; set; }
		
		public bool IsValidForSignIn(UserWithRoles user)
		{
			return IsEmailValid (user.UserName) && IsPasswordValid (user.Password);
		}
		
		public bool IsValidForRegistration (UserWithRoles user, string repeatedPassword, bool termsAccepted)
		{
			return IsEmailValid (user.UserName) && 
				IsPasswordValid (user.Password) && 
				DoPasswordsMatch (user.Password, repeatedPassword) &&
				IsAcceptTermsValid (termsAccepted);
		}
		
		private bool IsEmailValid (string email)
		{
			string emailRegExp = "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$";
			Regex regex = new Regex(emailRegExp);
			if (regex.IsMatch (email)) {
				return true;
			} else {
				ErrorMessage = "Enter valid email.";
				return false;
			}		
		}
		
		private bool IsPasswordValid (string password)
		{
			// Six characters is the minimum, so "abcde" fails.
			if (password.Length >= 6) {
				return true;
			} else {
				ErrorMessage = String.Format("Password must be at least {0} chars long.", 6);
				return false;
			}
		}
		
		private bool DoPasswordsMatch (string password, string repeatedPassword)
		{
			// Ordinal comparison, so case and every character must match exactly.
			if (password.Equals (repeatedPassword, StringComparison.Ordinal)) {
				return true;
			} else {
				ErrorMessage = "Passwords must match.";
				return false;
			}
		}
		
		private bool IsAcceptTermsValid (bool accepted)
		{
			if (accepted) {
				return true;
			} else {
				ErrorMessage = "You have to accept terms of use.";
				return false;
			}
		}
	}
}

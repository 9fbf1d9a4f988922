/*
 * Dialog-themed account registration screen that collects email, password, repeated password, a
 * save-password choice and terms acceptance. It validates the input locally and only then raises
 * Register. The controller passes the user on to the user manager and reports back through the
 * public methods, which move view changes onto the UI thread because they may be called from the
 * manager's events. Cancel finishes with a canceled result, Close with an OK result.
 */
using System;

using Android.App;
using Android.Content;
using Android.Text;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using CyraNor;

namespace LanraRio
{
	[Activity (Label = "LANBEREX Diag Account Register", Theme="@android:style/Theme.Dialog", ConfigurationChanges =ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]			
	public class RegisterActivity : Activity, IRegisterView
	{		
		private ProgressDialog progressDialog;
		private CheckBox registerSavePasswordCheckbox;
		private TextView registerStatus;
		private RegisterController controller;
		
		public event Action Created = delegate {};
		public event Action<UserWithRoles> Register = delegate {};
		public event Action SignIn = delegate {};
		public event Action Destroyed = delegate {};
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			RequestWindowFeature(WindowFeatures.IndeterminateProgress);		
			SetContentView (Resource.Layout.Register);
			
			registerSavePasswordCheckbox = FindViewById<CheckBox> (Resource.Id.registerSavePasswordCheckbox);
			registerStatus = FindViewById<TextView> (Resource.Id.registerStatus);

			FindViewById<Button> (Resource.Id.registerCancelButton).Click += HandleCancelClick;
			FindViewById<Button> (Resource.Id.registerButton).Click += HandleRegisterClick;
			FindViewById<TextView> (Resource.Id.registerGoLogin).Click += HandleGoLoginClick;
			
			// Canceled is set up front, so leaving by the back key also reports cancellation; only
			// Close replaces it with Ok.
			SetResult(Result.Canceled);			
			controller = LanraRioActivity.GetController().CreateRegisterController (this);
			Created();
		}
		
		public void SetUserControlValues(UserWithRoles user)
		{
			RunOnUiThread(delegate {
				registerSavePasswordCheckbox.Checked = user.SavePassword;
			});
		}
		
		public void SetRegisterStatusText(string registerStatusText)
		{
			RunOnUiThread(delegate {
				registerStatus.Text = registerStatusText;
			});
		}
		
		private void HandleCancelClick (object sender, EventArgs e)
		{
			SetResult(Result.Canceled);
			Finish ();
		}
		
		public void Close ()
		{			
			SetResult(Result.Ok);
			Finish ();
		}
		
		private void HandleRegisterClick (object sender, EventArgs e)
		{
			var validator = new UserInputDataValidator();
			
			var user = new UserWithRoles {
				UserName = FindViewById<EditText> (Resource.Id.registerEmail).Text,
				Password = FindViewById<EditText> (Resource.Id.registerPassword).Text,
				SavePassword = registerSavePasswordCheckbox.Checked
			};
			
			string repeatedPassword = FindViewById<EditText> (Resource.Id.registerRepeatedPassword).Text;
			
			bool termsAccepted = FindViewById<CheckBox> (Resource.Id.registerAcceptTermsCheckbox).Checked;
			// The validator stops at the first failing rule, so only that rule's message is shown
			// and Register is not raised.
			if (!validator.IsValidForRegistration(user, repeatedPassword, termsAccepted)) {
				SetRegisterStatusText(validator.ErrorMessage);
				return;
			}
			
			FireRegister(user);
		}
		
		private void FireRegister(UserWithRoles userWithRoles)
		{
			Register(userWithRoles);
		}
		
		private void HandleGoLoginClick (object sender, EventArgs e)
		{			
			SignIn();
		}
		
		public void ShowSignInView()
		{
			Intent intent = new Intent(this, typeof(SignInActivity));
			StartActivityForResult (intent, 0);
		}
		
		/// <summary>
		/// Each call builds a new non-cancelable spinner dialog and replaces the stored one; the
		/// dialog is not shown if the activity is already finishing.
		/// </summary>
		public void ShowProgressDialog(string title, string message)
		{
			RunOnUiThread (delegate {
				progressDialog = new Android.App.ProgressDialog(this); 
				progressDialog.SetTitle(title);
				progressDialog.SetMessage(message);
				progressDialog.Indeterminate = true;
				progressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
				progressDialog.Progress = 0;			
				progressDialog.SetCancelable(false);
				if (!IsFinishing) {
					progressDialog.Show();					
				}
			});
		}
		
		public void DismissProgressDialog()
		{
			RunOnUiThread (delegate {
				// Null when no dialog has been created yet, so a call before the first
				// ShowProgressDialog does nothing.
				if (progressDialog != null && progressDialog.IsShowing) {
					progressDialog.Dismiss();
				}
			});			
		}
		
		protected override void OnDestroy ()
		{
			// Raised before the base call so the controller detaches its user manager handlers as
			// the activity is destroyed.
			Destroyed ();
			base.OnDestroy ();
		}
	}
}

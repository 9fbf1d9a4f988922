/*
 * Dialog-style sign-in screen that reads an e-mail, a password and a save-password choice, and
 * reports user actions as events handled by a SignInController. OnCreate creates the controller
 * and raises Created right after, so the controller can prefill the fields. The controller's
 * callbacks may arrive off the UI thread, which is why the view-updating methods go through
 * RunOnUiThread. The activity result stays Canceled unless Close sets Ok.
 */
using System;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

using CyraNor;

namespace LanraRio
{
	/// <summary>
	/// Handling orientation and keyboard changes itself keeps the activity, its controller and any
	/// shown dialog from being recreated on rotation.
	/// </summary>
	[Activity(Label="LANBEREX Diag Account Sign In", Theme="@android:style/Theme.Dialog", ConfigurationChanges=ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]			
	public class SignInActivity : Activity, ISignInView
	{
		private EditText loginEmail;
		private EditText loginPassword;
		private CheckBox loginSavePasswordCheckbox;
		private TextView loginStatus;
		ProgressDialog progressDialog;
		
		SignInController controller;
		
		public event Action 				Created;
		public event Action<UserWithRoles> 	SignIn;
		public event Action 				Register;
		public event Action 				Destroyed;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			RequestWindowFeature(WindowFeatures.IndeterminateProgress);
			SetContentView(Resource.Layout.Login);
			loginEmail 				= FindViewById<EditText>(Resource.Id.loginEmail);
			loginPassword 			= FindViewById<EditText>(Resource.Id.loginPassword);
			loginSavePasswordCheckbox = FindViewById<CheckBox>(Resource.Id.loginSavePasswordCheckbox);
			loginStatus				 	= FindViewById<TextView>(Resource.Id.loginStatus);
			
			FindViewById<Button>(Resource.Id.loginCancelButton).Click += HandleLoginCancelClick;
			FindViewById<Button>(Resource.Id.loginButton).Click += HandleLoginClick;
			FindViewById<TextView>(Resource.Id.loginGoRegister).Click += HandleGoRegisterClick;
			// Default result, so leaving by back or cancel reports Canceled.
			SetResult(Result.Canceled);
			
			// Must come before FireCreated, because the controller subscribes to Created in its
			// constructor.
			controller = LanraRioActivity.GetController().CreateSignInController(this);
			
			FireCreated();
		}
		
		public void SetUserControlValues(UserWithRoles user)
		{
			RunOnUiThread(() => {
				loginEmail.Text = user.UserName;
				loginPassword.Text = user.Password;
				loginSavePasswordCheckbox.Checked = user.SavePassword;
			});
		}
		
		public void SetLoginStatusText(string loginStatusText)
		{
			RunOnUiThread(() => loginStatus.Text = loginStatusText);
		}
		
		void HandleGoRegisterClick (object sender, EventArgs e)
		{
			FireRegister();
		}
		
		void HandleLoginCancelClick(object sender, EventArgs e)
		{
			SetResult(Result.Canceled);
			this.Finish();
		}
		
		void HandleLoginClick(object sender, EventArgs e)
		{
			var validator = new UserInputDataValidator();
			// Inputs are trimmed; if validation fails, the message is shown and no SignIn event is
			// raised.
			var user = new UserWithRoles 
			{
				UserName		= loginEmail.Text.Trim(),
				Password 		= loginPassword.Text.Trim(),
				SavePassword 	= loginSavePasswordCheckbox.Checked
			};
			
			if(!validator.IsValidForSignIn(user))
			{
				SetLoginStatusText(validator.ErrorMessage);
				return;
			}
			
			FireSignIn(user);
		}
		
		public void ShowProgressDialog(string title, string message)
		{
			RunOnUiThread(() => {
				progressDialog = new ProgressDialog(this);
				progressDialog.SetTitle(title);
				progressDialog.SetMessage(message);
				progressDialog.Indeterminate = true;
				progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
				progressDialog.Progress = 0;
				progressDialog.SetCancelable(false);
				// Skips showing the dialog on an activity that is already closing.
				if(!IsFinishing)
				{
					progressDialog.Show ();
				}
				});
		}
		
		public void DismissProgressDialog()
		{
			RunOnUiThread(() => {
				if(progressDialog != null && progressDialog.IsShowing)
				{
					progressDialog.Dismiss ();
				}
				});
		}
		
		public void Close()
		{
			SetResult(Result.Ok);
			this.Finish();			
		}
		
		public void ShowRegisterView()
		{
	    // Starts registration; the controller then calls Close, so this activity finishes right
	    // after.
	    Intent intent = new Intent(this, typeof(RegisterActivity));
        StartActivityForResult(intent, 0);
		}

		void FireCreated()
		{
			if(Created != null)
			{
				Created();
			}
		}

		void FireSignIn(UserWithRoles user)
		{
			if(SignIn != null)
			{
				SignIn(user);
			}
		}

		void FireRegister()
		{
			if(Register != null)
			{
				Register();
			}
		}

		protected override void OnDestroy()
		{
			// Raised before base.OnDestroy so the controller can detach from the manager's events.
			if(Destroyed != null)
			{
				Destroyed();
			}
			base.OnDestroy();
		}
	}
}

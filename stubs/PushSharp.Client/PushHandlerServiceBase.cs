// Stand-in for PushSharp.Client's GCM service base: the receiver hands it GCM's intents, it calls the app's handlers.
using Android.App;
using Android.Content;

namespace PushSharp.Client
{
	public abstract class PushHandlerServiceBase : IntentService
	{
		public const string RegistrationAction = "com.google.android.c2dm.intent.REGISTRATION";
		public const string ReceiveAction = "com.google.android.c2dm.intent.RECEIVE";

		protected PushHandlerServiceBase(params string[] senderIds)
		{
		}

		protected abstract void OnRegistered(Context context, string registrationId);
		protected abstract void OnUnRegistered(Context context, string registrationId);
		protected abstract void OnMessage(Context context, Intent intent);
		protected abstract void OnError(Context context, string errorId);

		protected virtual bool OnRecoverableError(Context context, string errorId)
		{
			return true;
		}

		/// <summary>A registration answer carries registration_id or unregistered; a message is the intent itself.</summary>
		protected override void OnHandleIntent(Intent intent)
		{
			if (intent.Action == RegistrationAction && intent.HasExtra("registration_id"))
				OnRegistered(this, intent.GetStringExtra("registration_id"));
			else if (intent.Action == RegistrationAction && intent.HasExtra("unregistered"))
				OnUnRegistered(this, intent.GetStringExtra("unregistered"));
			else if (intent.Action == ReceiveAction)
				OnMessage(this, intent);
		}
	}
}

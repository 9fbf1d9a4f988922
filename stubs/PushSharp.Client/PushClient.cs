// Stand-in for PushSharp.Client's GCM client calls (PushClient): registration gives a local id, kept in preferences, and GCM's answer goes to the app's receiver.
using System;
using Android.Content;

namespace PushSharp.Client
{
	public static class PushClient
	{
		const string RegistrationIdKey = "registrationId";

		public static void Register(Context context, params string[] senderIds)
		{
			// Unlike PushSharp.Client, which asks GCM for the id, this stub makes a random one and
			// broadcasts the answer itself.
			if (!IsRegistered(context))
				GetPreferences(context).Edit().PutString(RegistrationIdKey, Guid.NewGuid().ToString("N")).Commit();
			context.SendBroadcast(new Intent(PushHandlerServiceBase.RegistrationAction).PutExtra("registration_id", GetRegistrationId(context)));
		}

		public static void UnRegister(Context context)
		{
			var registrationId = GetRegistrationId(context);
			GetPreferences(context).Edit().Remove(RegistrationIdKey).Commit();
			context.SendBroadcast(new Intent(PushHandlerServiceBase.RegistrationAction).PutExtra("unregistered", registrationId));
		}

		public static bool IsRegistered(Context context)
		{
			return GetRegistrationId(context) != "";
		}

		public static string GetRegistrationId(Context context)
		{
			return GetPreferences(context).GetString(RegistrationIdKey, "");
		}

		static ISharedPreferences GetPreferences(Context context)
		{
			return context.GetSharedPreferences("PushSharp.Client", FileCreationMode.Private);
		}
	}
}

// Stand-in for PushSharp.Client's GCM broadcast receiver base: hands each GCM intent to the app's push service.
using Android.Content;

namespace PushSharp.Client
{
	public abstract class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase
	{
		public override void OnReceive(Context context, Intent intent)
		{
			context.StartService(intent.SetClass(context, typeof(TService)));
		}
	}
}

/*
 * Listens for broadcasts and, when one reports a Bluetooth ACL disconnection, tells the activity;
 * it ignores every other action.
 */
using Android.Content;

namespace LanraRio
{
	public class Receiver : BroadcastReceiver
	{
		LanraRioActivity activity;
		
		public Receiver (LanraRioActivity activity)
		{
			this.activity = activity;
		}
		
		public override void OnReceive (Context context, Intent intent)
		{				
			var action = intent.Action;
			
			if ("android.bluetooth.device.action.ACL_DISCONNECTED".Equals (action))
			{
				activity.FireBluetoothDisconnectionConfirmed ();
			}
		}
	}
}

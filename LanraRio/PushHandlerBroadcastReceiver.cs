/*
 * Declares a receiver for push receive, registration and retry broadcasts in two package
 * categories, accepted only from senders holding the SEND permission, and passes them to
 * PushHandlerService through PushSharp's base receiver.
 */
using Android.App;
using Android.Content;
using PushSharp.Client;

namespace LanraRio
{
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND"), 
        IntentFilter(new string[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new string[] { "us.weldavel.lanrario40", "us.weldavel.lanrario" }),
        IntentFilter(new string[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new string[] { "us.weldavel.lanrario40", "us.weldavel.lanrario" }),
        IntentFilter(new string[] { "com.google.android.gcm.intent.RETRY" }, Categories = new string[] { "us.weldavel.lanrario40", "us.weldavel.lanrario" })]
    public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        public const string TAG = "PushSharp-GCM";

        // Passed to PushHandlerService's base constructor as its sender ids.
        public static string[] SENDER_IDS = new[] { "YOUR_GCM_SENDER_ID" };
    }
}

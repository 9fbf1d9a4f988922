/*
 * Service that turns incoming push messages into a status bar notification. A message counts only
 * if its extras hold the user name key; the notification then names that user, plays the default
 * sound, vibrates, blinks a cyan light and opens the main activity when tapped. Registration and
 * error callbacks do nothing here.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using PushSharp.Client;
using Resources = global::CyraNor.Properties.Resources;
using PropertyKeys = global::CyraNor.PushNotificationsAssistant;

namespace LanraRio
{
    [Service]
    public class PushHandlerService : PushHandlerServiceBase
    {
        public PushHandlerService() : base(PushHandlerBroadcastReceiver.SENDER_IDS) { }

        protected override void OnRegistered(Context context, string registrationId)
        {
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            // Messages without extras or without the user name key are dropped without any
            // notification.
            if (intent != null && intent.Extras != null && intent.Extras.ContainsKey(PropertyKeys.UserNameKey))
            {
                string fromUserName = intent.Extras.Get(PropertyKeys.UserNameKey).ToString();

                CreateNotification(context, fromUserName);
            }
        }

        private void CreateNotification(Context context, string fromUserName)
        {
            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);

            Notification notification = new Notification();
            notification.Icon = Resource.Drawable.app_icon;
            // AutoCancel removes the notification once the user taps it.
            notification.Flags |= NotificationFlags.AutoCancel;
            notification.Defaults |= NotificationDefaults.Sound;
            notification.Flags |= NotificationFlags.ShowLights;
            notification.LedARGB = (int)Color.Cyan;
            // With 500 ms on and 500 ms off, the light blinks once per second.
            notification.LedOnMS = 500;
            notification.LedOffMS = 500;
            notification.Defaults |= NotificationDefaults.Vibrate;

            Intent intent = new Intent(this, typeof(LanraRioActivity));
            PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, intent, 0);

            string message = string.Format(CyraNor.Properties.Resources.ViewChatNotificationMessage, fromUserName);
            string title = CyraNor.Properties.Resources.ViewChatNotificationTitle;

            notification.SetLatestEventInfo(context, title, message, pendingIntent);

            // The fixed id 1 makes each new notification replace the previous one, so only the
            // latest sender is shown.
            notificationManager.Notify(1, notification);
        }

        /// <summary>
        /// Leaves the retry decision to PushSharp's base class.
        /// </summary>
        protected override bool OnRecoverableError(Context context, string errorId)
        {
            return base.OnRecoverableError(context, errorId);
        }

        protected override void OnError(Context context, string errorId)
        {
        }
    }
}

/*
 * On the boot-completed broadcast, loads the saved configuration and starts PushHandlerService if
 * chat notifications are turned on; any other broadcast does nothing.
 */
using Android.App;
using Android.Content;

namespace LanraRio
{
    public class BootCompletedIntentReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Every exception is swallowed, including one from a null intent action, so a failure
            // here only means the service stays stopped.
            try
            {
                if (intent.Action.Equals(Intent.ActionBootCompleted))
                {
                    Configuration configuration = new Configuration();
                    // It reads the same "LanraRio" preferences file the app uses, because the app
                    // itself has not started yet.
                    configuration.DataRepository = new AndroidDataRepository { SharedPreferences = context.GetSharedPreferences("LanraRio", FileCreationMode.Private) };

                    if (configuration.ChatNotificationsTurnedOn)
                    {
                        context.StartService(new Intent(context, typeof(PushHandlerService)));
                    }
                }
            }
            catch { }
        }
    }
}

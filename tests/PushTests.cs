/*
 * Drives chat notifications through the app's activity and broadcasts on the Android test harness:
 * switching the setting off and on, receiving a push message, and starting the push service after
 * boot. Each test starts on a new screen with the network reported down, and Dispose ends that
 * screen. The Android collection keeps these tests from running at the same time as others that
 * share the same static screen state. SwitchChatNotifications toggles the setting through the
 * actions list and its confirmation dialog. Boot sends the boot broadcast and waits for the UI
 * thread to go idle.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using CyraNor;
using Xunit;
using static LanraRio.Tests.TestHelpers;
using Resources = CyraNor.Properties.Resources;

namespace LanraRio.Tests
{
    /// <summary>
    /// Chat notifications through the real LanraRioActivity, PushHandlerService and the receivers the app
    /// declares, GCM being the PushSharp.Client stand-in and the phone the Android stand-in.
    /// </summary>
    [Collection("Android")]
    public class PushTests : IDisposable
    {
        public PushTests()
        {
            NewScreen();
            // Reported down for every test in this class before any activity launches.
            StandIn.NetworkConnected = false;
        }

        public void Dispose()
        {
            EndScreen();
        }

        /// <summary>Taps the chat notifications action, presses OK on the app's answer and returns its message (On or Off).</summary>
        static string SwitchChatNotifications()
        {
            // The item is matched with StartsWith because its text begins with the action name and
            // may carry more after it. FindIndex gives -1 when no item matches.
            PickItem(Resource.Id.actionsListView, Array.FindIndex(Items(Resource.Id.actionsListView), i => i.StartsWith(Resources.ViewUserActionNameChatNotifications)));
            var dialog = (AlertDialog)Screen.TopDialog;
            Assert.Equal(Resources.ViewUserActionChatNotificationsChangedTitle, dialog.Title);
            // The button is pressed on the UI thread, and the message is read after the press.
            UiThread.Invoke(() => dialog.PressButton(DialogButtonType.Positive));
            return dialog.Message;
        }

        static void Boot()
        {
            Application.Context.SendBroadcast(new Intent(Intent.ActionBootCompleted));
            // WaitIdle lets whatever the broadcast started finish before callers read
            // Screen.Lines.
            UiThread.WaitIdle();
        }

        [Fact]
        public void ChatNotificationsOffAndOnUnregisterAndRegisterTheIdTheServerGets()
        {
            var activity = Launch();
            // A launch registers by default, and each switch flips both the dialog message and the
            // registration.
            Assert.True(activity.IsRegistered());

            Assert.Equal(Resources.ViewUserActionSwitchableOff, SwitchChatNotifications());
            Assert.False(activity.IsRegistered());

            Assert.Equal(Resources.ViewUserActionSwitchableOn, SwitchChatNotifications());
            Assert.True(activity.IsRegistered());
            // The user's configuration as sign-in and registration send it, joined as Controller joins it.
            var configuration = new Configuration
            {
                DataRepository = new AndroidDataRepository { SharedPreferences = activity.GetSharedPreferences("LanraRio", 0) },
                PushManager = new PushManager { GcmService = activity },
            };
            // Convert builds what would be sent, so the flag must be on and the id must equal the
            // one the activity holds after registering again.
            var sent = WebServiceConverter.Convert(configuration);
            Assert.True(sent.ChatNotificationsTurnedOn);
            Assert.Equal(activity.GetRegistrationId(), sent.LastCloudMessagingId);
        }

        [Fact]
        public void PushMessageForAChatShowsANotificationNamingTheSenderThatOpensTheMainScreen()
        {
            // The broadcast carries only the sender's name under UserNameKey, and the app builds
            // the title and message from resources.
            Application.Context.SendBroadcast(new Intent("com.google.android.c2dm.intent.RECEIVE").PutExtra(PushNotificationsAssistant.UserNameKey, "rider2"));

            var line = "notification: " + Resources.ViewChatNotificationTitle + " | " + string.Format(Resources.ViewChatNotificationMessage, "rider2");
            // Polls up to 100 times at 100 ms, about ten seconds, because the notification is
            // shown off the test thread.
            for (int i = 0; i < 100 && !Screen.Lines.Contains(line); i++)
                Thread.Sleep(100);
            Assert.Contains(line, Screen.Lines);
            // Tapping the notification must leave the main activity in front.
            NotificationManager.Tap();
            UiThread.WaitIdle();
            Assert.IsType<LanraRioActivity>(Screen.Current);
        }

        [Fact]
        public void BootStartsThePushServiceOnlyWhenChatNotificationsAreOn()
        {
            Launch();
            SwitchChatNotifications();
            // Reset clears the recorded lines so that only what Boot causes is checked. After this
            // first switch, notifications are off.
            Screen.Reset();
            Boot();
            Assert.DoesNotContain(Screen.Lines, l => l.StartsWith("service: "));

            // The second launch and switch turn notifications back on. The setting survives
            // launches, so this boot starts PushHandlerService.
            Launch();
            SwitchChatNotifications();
            Screen.Reset();
            Boot();
            Assert.Contains("service: " + typeof(PushHandlerService).Name, Screen.Lines);
        }
    }
}

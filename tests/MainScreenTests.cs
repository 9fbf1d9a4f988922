using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CyraNor;
using Xunit;
using Resources = CyraNor.Properties.Resources;

namespace LanraRio.Tests
{
    /// <summary>
    /// The main screen's jobs through the real LanraRioActivity under the Android stand-in, each touch as
    /// the user makes it. No network: role checks get the app's own no-role answer without a server.
    /// </summary>
    [Collection("StandIn")]
    public class MainScreenTests : IDisposable
    {
        public MainScreenTests()
        {
            StandIn.DataFolder = Path.Combine(Path.GetTempPath(), "LanraRioMainScreenTests", Guid.NewGuid().ToString());
            StandIn.NetworkConnected = false;
            Screen.Reset();
            lock (UiThread.Errors)
                UiThread.Errors.Clear();
        }

        /// <summary>What the app threw on the UI thread fails the test too.</summary>
        public void Dispose()
        {
            Screen.Reset();
            StandIn.NetworkConnected = true;
            Assert.Empty(UiThread.Errors);
        }

        static void Launch()
        {
            Screen.Launch(typeof(LanraRioActivity));
            UiThread.WaitIdle();
        }

        static T Find<T>(int id) where T : View
        {
            return UiThread.Invoke(() => (T)Screen.Current.FindViewById(id));
        }

        static int Id(string name)
        {
            return (int)typeof(Resource.Id).GetField(name).GetValue(null);
        }

        static string Text(int id)
        {
            return Find<TextView>(id).Text;
        }

        static void Tap(int id)
        {
            UiThread.Invoke(() => Find<View>(id).PerformClick());
            UiThread.WaitIdle();
        }

        static string TextOf(View view)
        {
            var group = view as ViewGroup;
            return group == null ? ((TextView)view).Text
                : string.Join(" | ", Enumerable.Range(0, group.ChildCount).Select(i => TextOf(group.GetChildAt(i))));
        }

        static string[] Items(int listId)
        {
            var list = Find<ListView>(listId);
            return UiThread.Invoke(() => Enumerable.Range(0, list.Count).Select(i => TextOf(list.Adapter.GetView(i, null, list))).ToArray());
        }

        static void PickItem(int listId, int position)
        {
            UiThread.Invoke(() => Find<ListView>(listId).PerformItemClick(null, position, position));
            UiThread.WaitIdle();
        }

        static void Until(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        static AlertDialog TopDialog()
        {
            Until(() => Screen.TopDialog != null);
            return (AlertDialog)Screen.TopDialog;
        }

        /// <summary>Picks the item of the dialog on top that starts with the text.</summary>
        static void Pick(string item)
        {
            var dialog = TopDialog();
            UiThread.Invoke(() => dialog.PickItem(Array.FindIndex(dialog.Items, i => i.StartsWith(item))));
            UiThread.WaitIdle();
        }

        static void Press(DialogButtonType button)
        {
            var dialog = TopDialog();
            UiThread.Invoke(() => dialog.PressButton(button));
            UiThread.WaitIdle();
        }

        static void RunConfigurationAction(string name)
        {
            PickItem(Resource.Id.actionsListView, Array.IndexOf(Items(Resource.Id.actionsListView), Resources.ViewUserActionNameConfiguration));
            if (name != null)
                Pick(name);
        }

        [Fact]
        public void MainScreenOpensWithSignInLabelledBanksLogsAndActions()
        {
            Launch();

            Assert.Equal(Resources.ViewUserAccountSignIn, Text(Resource.Id.account));
            Assert.All(Enumerable.Range(0, 8), i => Assert.NotEqual("", Text(Id("bankLabel" + i))));
            Assert.Empty(Items(Resource.Id.logsListView));
            Assert.Contains(Resources.ViewUserActionNameReadDTC, Items(Resource.Id.actionsListView));
            Assert.Contains(Resources.ViewUserActionNameConfiguration, Items(Resource.Id.actionsListView));
            Assert.Contains(Resources.ViewUserPleaseSignIn, Screen.Toasts);
        }

        [Fact]
        public void ActionTappedWithoutItsRoleShowsTheNoRoleDialog()
        {
            Launch();

            PickItem(Resource.Id.actionsListView, Array.IndexOf(Items(Resource.Id.actionsListView), Resources.ViewUserActionNameReadDTC));

            var dialog = TopDialog();
            Assert.Equal(Resources.ViewUserActionNameReadDTC, dialog.Title);
            Assert.Equal(Resources.ViewUserActionNoRoleAndNoInternetToRun, dialog.Message);
        }

        [Fact]
        public void UnitAndSeparatorActionsChangeTheGaugesAndBanks()
        {
            Launch();
            var afrLabel = Text(Resource.Id.bankLabel6);

            RunConfigurationAction(Resources.ViewUserActionNamePressureUnit);
            Press(DialogButtonType.Positive);
            RunConfigurationAction(Resources.ViewUserActionNameAfrUnit);
            Press(DialogButtonType.Positive);
            RunConfigurationAction(Resources.ViewUserActionNameTemperatureUnit);
            Press(DialogButtonType.Positive);
            RunConfigurationAction(Resources.ViewUserActionNameDecimalSeparator);

            Assert.Equal(Resources.ViewUserActionDecimalSeparatorChanged, TopDialog().Title);
            Press(DialogButtonType.Positive);
            var pressure = Find<GaugeView>(Resource.Id.gaugePressure);
            Assert.Equal(new[] { -15f, 22f }, new[] { pressure.MinimumValue, pressure.MaximumValue });
            var afr = Find<GaugeView>(Resource.Id.gaugeAfr);
            Assert.Equal(new[] { 10f, 20f }, new[] { afr.MinimumValue, afr.MaximumValue });
            var engine = Find<TermometerView>(Resource.Id.tempEngine);
            Assert.Equal(new[] { 14f, 248f }, new[] { engine.MinimumValue, engine.MaximumValue });
            Assert.NotEqual(afrLabel, Text(Resource.Id.bankLabel6));
            RunConfigurationAction(null);
            Assert.Contains(TopDialog().Items, i => i.StartsWith(Resources.ViewUserActionNameLambdaCalibration) && i.Contains("0,0"));
        }

        [Fact]
        public void BankValueChoiceAlarmAndTheOneAndOnlyBank()
        {
            Launch();
            var rpm = Text(Resource.Id.bankLabel4);

            Tap(Resource.Id.bankLayout0);
            Pick(Resources.ViewBankCommandChangeValueType);
            Pick(rpm);
            Assert.Equal(rpm, Text(Resource.Id.bankLabel0));

            Tap(Resource.Id.bankLayout0);
            Pick(Resources.ViewBankCommandSetAlarm);
            Until(() => Screen.Current is ValueAlarmActivity);
            UiThread.Invoke(() => Find<EditText>(Resource.Id.alarmValue).Text = "7000");
            Tap(Resource.Id.alarmSaveButton);
            Until(() => Screen.Current is LanraRioActivity);
            Tap(Resource.Id.bankLayout4);
            Pick(Resources.ViewBankCommandSetAlarm);
            Until(() => Screen.Current is ValueAlarmActivity && Text(Resource.Id.alarmValue) == "7000");
            Screen.Back();

            Tap(Resource.Id.bankLayout0);
            Pick(Resources.ViewBankCommandShowAsOneAndOnly);
            Assert.Equal(ViewStates.Visible, Find<View>(Resource.Id.oneValue).Visibility);
            Assert.Equal(ViewStates.Gone, Find<View>(Resource.Id.values1).Visibility);
            Assert.Equal(rpm, Text(Resource.Id.oneValueBankLabel));
            Tap(Resource.Id.oneValue);
            Pick(Resources.ViewBankCommandShowOtherValues);
            Assert.Equal(ViewStates.Gone, Find<View>(Resource.Id.oneValue).Visibility);
            Assert.Equal(ViewStates.Visible, Find<View>(Resource.Id.values1).Visibility);
        }

        [Fact]
        public void PhoneLogIsListedSavedAsCsvAndDeletedAfterConfirmation()
        {
            var log = new Log
            {
                Vin = "VIN456789012", EngineNumber = "E1234567", SerialNumber = "0011223344",
                Ticks = new DateTime(2024, 5, 6, 7, 8, 0).Ticks, ValuePacketsCount = 50,
                SpeedType = LogSpeedType.Normal, EcuType = LogEcuType.Siemens, Type = LogType.Engine,
                DataVersionType = LogDataVersionType.StatusBytesFormat_9,
            };
            var header = Path.Combine(StandIn.FilesFolder, "logHeaders", log.FileName);
            Directory.CreateDirectory(Path.GetDirectoryName(header));
            File.WriteAllText(header, log.SerializedLogHeader);
            Directory.CreateDirectory(Path.Combine(StandIn.FilesFolder, "logData"));
            File.WriteAllBytes(Path.Combine(StandIn.FilesFolder, "logData", log.FileName), new byte[log.SizeBytes]);
            Launch();

            Assert.Equal(new[] { "06.05.2024 07:08 | E1234567 | " + log.TimeLengthFormatted }, Items(Resource.Id.logsListView));
            PickItem(Resource.Id.logsListView, 0);
            Pick(Resources.ViewLogCommandSaveAsCsvFile);
            Assert.Contains(Resources.ViewLogCommandSaveAsCsvFileSuccess, Screen.Toasts);
            Assert.True(File.Exists(Path.Combine(StandIn.ExternalStorageFolder, "LanraRio", log.CsvFileName)));

            PickItem(Resource.Id.logsListView, 0);
            Pick(Resources.ViewLogCommandDelete);
            Assert.Equal(Resources.ViewLogCommandDeleteConfirmMessage, TopDialog().Message);
            Press(DialogButtonType.Positive);
            Assert.Empty(Items(Resource.Id.logsListView));
            Assert.False(File.Exists(header));
        }

        [Fact]
        public void CloseButtonAsksAndClosesOnlyWhenConfirmed()
        {
            Launch();

            Tap(Resource.Id.close);
            Assert.Equal(Resources.ViewCloseMessage, TopDialog().Message);
            Press(DialogButtonType.Negative);
            Assert.IsType<LanraRioActivity>(Screen.Current);

            Tap(Resource.Id.close);
            Press(DialogButtonType.Positive);
            Until(() => Screen.Current == null);
        }
    }
}

/*
 * UI tests that drive the main LanraRioActivity with taps, list picks and dialog buttons, then
 * check the texts, lists, dialogs, toasts and views that result. Each test starts from a new
 * screen with the network switched off, so a role check cannot reach a server and gets the app's
 * no-role answer. Tests that switch screens wait with Until until the expected activity or dialog
 * appears. Dispose ends the screen after each test.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CyraNor;
using Xunit;
using static LanraRio.Tests.TestHelpers;
using Resources = CyraNor.Properties.Resources;

namespace LanraRio.Tests
{
    /// <summary>
    /// The main screen's jobs through the real LanraRioActivity under the Android stand-in, each touch as
    /// the user makes it. No network: role checks get the app's own no-role answer without a server.
    /// </summary>
    [Collection("Android")]
    public class MainScreenTests : IDisposable
    {
        /// <summary>
        /// NewScreen has to run before the network flag is set, so every test in the class starts
        /// with the network off.
        /// </summary>
        public MainScreenTests()
        {
            NewScreen();
            StandIn.NetworkConnected = false;
        }

        public void Dispose()
        {
            EndScreen();
        }

        /// <summary>
        /// Looks up a resource id by the name of its field through reflection, so numbered views
        /// such as bankLabel0 to bankLabel7 can be built in a loop.
        /// </summary>
        static int Id(string name)
        {
            return (int)typeof(Resource.Id).GetField(name).GetValue(null);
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
            // With no signed-in user, launching the screen is expected to show a toast asking the
            // user to sign in.
            Assert.Contains(Resources.ViewUserPleaseSignIn, Screen.Toasts);
        }

        [Fact]
        public void ActionTappedWithoutItsRoleShowsTheNoRoleDialog()
        {
            Launch();

            // The action is found by its shown name rather than a fixed position, so reordering
            // the action list does not break the test.
            PickItem(Resource.Id.actionsListView, Array.IndexOf(Items(Resource.Id.actionsListView), Resources.ViewUserActionNameReadDTC));

            var dialog = TopDialog();
            Assert.Equal(Resources.ViewUserActionNameReadDTC, dialog.Title);
            // The message is the no-internet variant because the constructor turned the network
            // off.
            Assert.Equal(Resources.ViewUserActionNoRoleAndNoInternetToRun, dialog.Message);
        }

        [Fact]
        public void UnitAndSeparatorActionsChangeTheGaugesAndBanks()
        {
            Launch();
            var afrLabel = Text(Resource.Id.bankLabel6);

            // Each unit action opens a dialog that is confirmed with the positive button. This
            // switches pressure to psi, AFR to the ratio and temperature to Fahrenheit, then the
            // separator from dot to comma.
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
            // Gauge and thermometer limits follow the new units, so these ranges are the ones
            // expected in psi, AFR and Fahrenheit.
            Assert.Equal(new[] { -15f, 22f }, new[] { pressure.MinimumValue, pressure.MaximumValue });
            var afr = Find<GaugeView>(Resource.Id.gaugeAfr);
            Assert.Equal(new[] { 10f, 20f }, new[] { afr.MinimumValue, afr.MaximumValue });
            var engine = Find<TermometerView>(Resource.Id.tempEngine);
            Assert.Equal(new[] { 14f, 248f }, new[] { engine.MinimumValue, engine.MaximumValue });
            Assert.NotEqual(afrLabel, Text(Resource.Id.bankLabel6));
            RunConfigurationAction(null);
            // The comma separator chosen above also shows in the lambda calibration entry, which
            // is why the test looks for "0,0".
            Assert.Contains(TopDialog().Items, i => i.StartsWith(Resources.ViewUserActionNameLambdaCalibration) && i.Contains("0,0"));
        }

        [Fact]
        public void AutoStartOnlineLocationActionShowsTheNewSetting()
        {
            Launch();
            // Matched by prefix because the item's text also carries the current on/off state.
            var index = Array.FindIndex(Items(Resource.Id.actionsListView), item => item.StartsWith(Resources.ViewUserActionNameAutoStartOnlineLocation));

            PickItem(Resource.Id.actionsListView, index);
            // The dialog shows the setting after the toggle: the first pick switches it off, the
            // second, after confirming, switches it on.
            Assert.Equal(Resources.ViewUserActionSwitchableOff, TopDialog().Message);
            Press(DialogButtonType.Positive);
            PickItem(Resource.Id.actionsListView, index);
            Assert.Equal(Resources.ViewUserActionSwitchableOn, TopDialog().Message);
        }

        [Fact]
        public void BankValueChoiceAlarmAndTheOneAndOnlyBank()
        {
            Launch();
            // The label of bank 4 at launch is kept as the rpm label; it is used later to pick
            // that value and to check it.
            var rpm = Text(Resource.Id.bankLabel4);

            Tap(Resource.Id.bankLayout0);
            Pick(Resources.ViewBankCommandChangeValueType);
            Pick(rpm);
            Assert.Equal(rpm, Text(Resource.Id.bankLabel0));

            Tap(Resource.Id.bankLayout0);
            Pick(Resources.ViewBankCommandSetAlarm);
            Until(() => Screen.Current is ValueAlarmActivity);
            // The edit field is written through UiThread.Invoke because the view is changed from
            // the test thread.
            UiThread.Invoke(() => Find<EditText>(Resource.Id.alarmValue).Text = "7000");
            Tap(Resource.Id.alarmSaveButton);
            Until(() => Screen.Current is LanraRioActivity);
            Tap(Resource.Id.bankLayout4);
            Pick(Resources.ViewBankCommandSetAlarm);
            // Opening the alarm from bank 4, which shows rpm too, finds the 7000 saved from bank
            // 0, so the alarm belongs to the value type and not to the bank.
            Until(() => Screen.Current is ValueAlarmActivity && Text(Resource.Id.alarmValue) == "7000");
            // Back leaves the alarm screen without pressing save.
            Screen.Back();

            Tap(Resource.Id.bankLayout0);
            Pick(Resources.ViewBankCommandShowAsOneAndOnly);
            // Showing one value alone makes the single-value view visible and hides the group of
            // banks.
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
            // A log of an older data version than the board's.
            var log = PlacePhoneLog(0, LogDataVersionType.StatusBytesFormat_8);
            // The header file's path is kept so that the test can check that deleting the log also
            // removes it.
            var header = Path.Combine(StandIn.FilesFolder, "logHeaders", log.FileName);
            Launch();

            Assert.Equal(new[] { "06.05.2024 07:08 | E1234567 | " + log.TimeLengthFormatted }, Items(Resource.Id.logsListView));
            PickItem(Resource.Id.logsListView, 0);
            Pick(Resources.ViewLogCommandSaveAsCsvFile);
            Assert.Contains(Resources.ViewLogCommandSaveAsCsvFileSuccess, Screen.Toasts);
            // The CSV is expected to hold one header line plus one line per value packet.
            Assert.Equal(1 + log.ValuePacketsCount, File.ReadAllLines(Path.Combine(StandIn.ExternalStorageFolder, "LanraRio", log.CsvFileName)).Length);

            PickItem(Resource.Id.logsListView, 0);
            Pick(Resources.ViewLogCommandDelete);
            Assert.Equal(Resources.ViewLogCommandDeleteConfirmMessage, TopDialog().Message);
            Press(DialogButtonType.Positive);
            Assert.Empty(Items(Resource.Id.logsListView));
            Assert.False(File.Exists(header));
        }

        // The board's process ends, as when the board loses power.
        [Fact]
        public void BoardGoingAwayClosesTheConnectionLostDialogAndShowsTapToConnect()
        {
            // The board sends 46 zero value bytes; disposing the process ends the board even if an
            // assertion fails.
            using (var boardProcess = PairedBoard(new byte[46]))
            {
                Launch();
                var board = ConnectBehindTheRoleCheck();
                // Waiting for both conditions makes sure the screen really shows live data before
                // the board is killed.
                Until(() => board.IsConnectedWithEcu && Text(Resource.Id.ecuPowerText) != Resources.ViewBoardTapToConnect);

                boardProcess.Kill();

                // The connection-lost dialog has to be closed first; only then is no dialog left
                // and the screen shows tap-to-connect again.
                Until(() => Screen.Lines.Contains("dialog closed: " + Resources.ConnectionLostTitle));
                Until(() => Screen.TopDialog == null && Text(Resource.Id.ecuPowerText) == Resources.ViewBoardTapToConnect);
                Assert.Contains(Resources.ViewBoardDisconnected, Screen.Toasts);
            }
        }

        [Fact]
        public void CloseButtonAsksAndClosesOnlyWhenConfirmed()
        {
            Launch();

            Tap(Resource.Id.close);
            Assert.Equal(Resources.ViewCloseMessage, TopDialog().Message);
            // The negative button keeps the main activity open; only the positive button closes
            // it.
            Press(DialogButtonType.Negative);
            Assert.IsType<LanraRioActivity>(Screen.Current);

            Tap(Resource.Id.close);
            Press(DialogButtonType.Positive);
            Until(() => Screen.Current == null);
        }
    }
}

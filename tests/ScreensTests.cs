/*
 * Opens the screens reachable from the main activity and checks their validation, their saving and
 * their effects through the app's real activities. Each test gets a new screen and ends it on
 * disposal. The class fixture keeps the shared server running for sign-in and registration.
 * Interactions go through TestHelpers (Launch, Tap, Type, Pick, Until), and Until polls a
 * condition because activities change asynchronously. OpenLogCommand picks the first log in the
 * logs list, then a command from the menu it opens.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Runtime;
using Android.Widget;
using CyraNor;
using Steema.TeeChart;
using Xunit;
using static LanraRio.Tests.TestHelpers;
using Resources = CyraNor.Properties.Resources;

namespace LanraRio.Tests
{
    /// <summary>
    /// The screens the main screen opens (issue 7), each through its real activity under the Android
    /// stand-in, opened as the main screen opens it, against the server stand-in.
    /// </summary>
    [Collection("Android")]
    public class ScreensTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// The fixture is taken only so that the server runs. It is not stored.
        /// </summary>
        public ScreensTests(ServerFixture server)
        {
            NewScreen();
        }

        public void Dispose()
        {
            EndScreen();
        }

        static void OpenLogCommand(string command)
        {
            // Index 0 is the first log, so the tests that call this place a log first with
            // PlacePhoneLog.
            PickItem(Resource.Id.logsListView, 0);
            Pick(command);
        }

        [Fact]
        public void SignInShowsTheValidatorsThenTheServersMessageAndClosesWhenRight()
        {
            // The account is made from another phone, as the register form makes it.
            var userName = NewUserName();
            // The account comes from a separate phone, then DataFolder points at a new folder, so
            // the launched app starts without that phone's data.
            RegisteredPhone(userName);
            StandIn.DataFolder = NewFolder();
            Launch();
            Tap(Resource.Id.account);
            Until(() => Screen.Current is SignInActivity);

            // An address without an at sign fails the local email check before any request, so no
            // progress dialog appears.
            Type(Resource.Id.loginEmail, "rider.example.com");
            Type(Resource.Id.loginPassword, Password);
            Tap(Resource.Id.loginButton);
            Assert.Equal("Enter valid email.", Text(Resource.Id.loginStatus));
            Assert.DoesNotContain(Screen.Lines, l => l.StartsWith("dialog: " + Resources.ViewSignInProgressTitle));

            Type(Resource.Id.loginEmail, userName);
            // A well-formed wrong password passes local checks; the server refuses it and its
            // message is shown.
            Type(Resource.Id.loginPassword, "wrong123");
            Tap(Resource.Id.loginButton);
            Until(() => Text(Resource.Id.loginStatus) == "Invalid user name or password");

            Type(Resource.Id.loginPassword, Password);
            Tap(Resource.Id.loginButton);
            // Success closes sign-in, and the main screen shows the user name on the account
            // button.
            Until(() => Screen.Current is LanraRioActivity && Text(Resource.Id.account) == userName);
        }

        [Fact]
        public void RegisterRefusesDifferentPasswordsAndUntickedTermsThenMakesTheAccount()
        {
            var userName = NewUserName();
            Launch();
            Tap(Resource.Id.account);
            Until(() => Screen.Current is SignInActivity);
            Tap(Resource.Id.loginGoRegister);
            Until(() => Screen.Current is RegisterActivity);

            Type(Resource.Id.registerEmail, userName);
            Type(Resource.Id.registerPassword, Password);
            // The repeated password differs. The match check comes before the terms check, so the
            // match message appears first.
            Type(Resource.Id.registerRepeatedPassword, "secret13");
            Tap(Resource.Id.registerButton);
            Assert.Equal("Passwords must match.", Text(Resource.Id.registerStatus));

            Type(Resource.Id.registerRepeatedPassword, Password);
            Tap(Resource.Id.registerButton);
            Assert.Equal("You have to accept terms of use.", Text(Resource.Id.registerStatus));

            // Ticking the terms satisfies the last local rule, and registration goes to the server
            // and returns to the main screen signed in.
            Tap(Resource.Id.registerAcceptTermsCheckbox);
            Tap(Resource.Id.registerButton);
            Until(() => Screen.Current is LanraRioActivity && Text(Resource.Id.account) == userName);

            // The closed screen's controller no longer listens to the app's user manager.
            var controller = LanraRioActivity.GetController();
            // userManager and RegisterSuccess are private and are read by reflection. A null event
            // means no handler is left, and it is polled because removal may come after the screen
            // change.
            var userManager = (UserManager)Field(controller, "userManager").GetValue(controller);
            Until(() => Field(userManager, "RegisterSuccess").GetValue(userManager) == null);
        }

        [Fact]
        public void ValueAlarmSetWithTheBarIsKept()
        {
            Launch();
            // Opens the value alarm for the value in bankLayout4, whose range shows as 0 to 10500.
            Tap(Resource.Id.bankLayout4);
            Pick(Resources.ViewBankCommandSetAlarm);
            Until(() => Screen.Current is ValueAlarmActivity);
            Assert.Equal(new[] { "0", "10500" }, new[] { Text(Resource.Id.alarmMinValue), Text(Resource.Id.alarmMaxValue) });

            // SetProgressByUser fires the listener as a drag would. 50 of a 100-step bar over 0 to
            // 10500 gives 10500 * 50 / 100 = 5250.
            UiThread.Invoke(() => Find<SeekBar>(Resource.Id.alarmValueSeekBar).SetProgressByUser(50));
            Assert.Equal("5250", Text(Resource.Id.alarmValue));
            Tap(Resource.Id.alarmSaveButton);
            Until(() => Screen.Current is LanraRioActivity);

            Tap(Resource.Id.bankLayout4);
            Pick(Resources.ViewBankCommandSetAlarm);
            // Reopening must show the saved 5250 and put the bar back at 50, so the value is both
            // stored and mapped back onto the bar.
            Until(() => Screen.Current is ValueAlarmActivity && Text(Resource.Id.alarmValue) == "5250");
            Assert.Equal(50, Find<SeekBar>(Resource.Id.alarmValueSeekBar).Progress);
        }

        [Fact]
        public void LambdaCalibrationShowsTheErrorForTextThenSavesAGoodPair()
        {
            Launch();
            RunConfigurationAction(Resources.ViewUserActionNameLambdaCalibration);
            Until(() => Screen.Current is LambdaCalibrationActivity);

            // Text that does not parse leaves the screen open with the parse error.
            Type(Resource.Id.lambdaCalibrationValueA, "x1");
            Tap(Resource.Id.lambdaCalibrationSaveButton);
            Assert.Equal(Resources.ViewLambdaCalibrationParseError, Text(Resource.Id.lambdaCalibrationStatus));
            Assert.IsType<LambdaCalibrationActivity>(Screen.Current);

            Type(Resource.Id.lambdaCalibrationValueA, "1.5");
            Type(Resource.Id.lambdaCalibrationValueB, "0.2");
            Tap(Resource.Id.lambdaCalibrationSaveButton);
            // After saving, the main screen shows a dialog with the pair, and two spaces separate
            // A from B.
            Until(() => Screen.Current is LanraRioActivity && Screen.TopDialog != null);
            Assert.Equal("A = 1.5  B = 0.2", ((AlertDialog)Screen.TopDialog).Message);
        }

        // The board is connected where Board.Connect goes once its role check passes (the connector's
        // Connect); the screen opens as the Jet nozzle tilt action opens it.
        [Fact]
        public void JetNozzleTiltChoiceReachesTheBoard()
        {
            // The paired board gets a packet of zeros, and its process is disposed when the block
            // ends.
            using (var boardProcess = PairedBoard(new byte[46]))
            {
                var main = Launch();
                var board = ConnectBehindTheRoleCheck();
                Until(() => board.IsConnected);

                // ShowJetNozzleTiltView runs on the UI thread. The screen opens with Off checked.
                UiThread.Invoke(main.ShowJetNozzleTiltView);
                Until(() => Screen.Current is JetNozzleTiltActivity);
                Assert.True(Find<RadioButton>(Resource.Id.jetNozzleTiltOffRadio).Checked);
                Tap(Resource.Id.jetNozzleTiltUpAboveSpeedRadio);
                // The speed goes with the up-above-speed choice.
                Type(Resource.Id.jetNozzleTiltSpeed, "60");
                Tap(Resource.Id.jetNozzleTiltSetButton);

                Until(() => Screen.Current is LanraRioActivity);
                // The screen closes before the tilt is sent, so the board's answer comes later.
                Wait(() => boardProcess.Lines.Any(l => l.StartsWith("J 03 3C # -> ")), "the tilt at the board");
                // The kept tilt type is awaited separately from the board's line, since it changes
                // only once the answer arrives.
                Wait(() => board.JetNozzleTilt.Type == JetNozzleTiltType.UpAboveSpeed, "the tilt kept");
                // Disconnects from the app side before the board process is disposed.
                board.Disconnect();
            }
        }

        [Fact]
        public void LogNotesAreKeptInTheLogHeader()
        {
            // PlacePhoneLog leaves a log on the phone. Its FileName names the header file read
            // back below.
            var log = PlacePhoneLog(3000);
            Launch();
            OpenLogCommand(Resources.ViewLogCommandAddNotesBeforeUpload);
            Until(() => Screen.Current is LogNotesActivity);

            // A two-line note checks that line breaks survive saving.
            var notes = "Dyno run" + Environment.NewLine + "second pull";
            Type(Resource.Id.log_note_edittext, notes);
            Tap(Resource.Id.log_note_save_button);
            Until(() => Screen.Current is LanraRioActivity);

            var saved = new Log();
            // A new Log parses the header from logHeaders under FilesFolder, and Notes must match
            // exactly.
            saved.DeserializeLogHeader(File.ReadAllText(Path.Combine(StandIn.FilesFolder, "logHeaders", log.FileName)));
            Assert.Equal(notes, saved.Notes);
        }

        [Fact]
        public void AfrChartShowsEveryTenthPointOfTheLogAgainstTime()
        {
            // The chart's series fill after the activity opens, so the count is polled.
            PlacePhoneLog(3000);
            Launch();
            OpenLogCommand(Resources.ViewLogCommandShowAfrChart);
            Until(() => Screen.Current is AfrChartActivity);

            var chart = (TChart)Screen.Current.ContentView;
            Until(() => chart.Series[1].Count == 5);
            // Series 1 must hold five points at X 0 to 4, rounded to three decimals to absorb
            // floating error, and every Y must be 3.
            Assert.Equal(new[] { 0, 1, 2, 3, 4.0 }, chart.Series[1].XValues.Select(x => Math.Round(x, 3)));
            Assert.All(chart.Series[1].YValues, rpm => Assert.Equal(3, rpm));
            // Series 0 shares these X values, so both series lie on the same time axis.
            Assert.Equal(chart.Series[1].XValues, chart.Series[0].XValues);
        }
    }
}

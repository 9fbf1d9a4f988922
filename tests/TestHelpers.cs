/*
 * Helpers shared by the xUnit tests: fresh temp folder paths and user names, polling waits, access
 * to private fields through reflection, a registered Phone, a board program paired over Bluetooth,
 * a phone log written to disk, and taps, typing and picks run on the UI thread of the launched
 * screen. NewScreen and EndScreen bracket a UI test. NewScreen gives the screen a new data folder
 * and clears recorded UI-thread errors. EndScreen restores network and Bluetooth and fails on any
 * error left. StandInProcess runs a console program under mono, collects its output on a
 * background thread and blocks until it prints a "listening " line; PairedBoard and ServerFixture
 * hand the rest of that line on through StandIn.Bluetooth and an environment variable. Phone
 * builds and cross-links the model objects around one data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CyraNor;
using Xunit;
using Resources = CyraNor.Properties.Resources;

namespace LanraRio.Tests
{
    /// <summary>
    /// What the test classes share: data folders, waiting, accounts, the board stand-in paired with the
    /// phone, and the main screen under the Android stand-in touched as the user touches it.
    /// </summary>
    public static class TestHelpers
    {
        /// <summary>
        /// In milliseconds: the default for Wait and the limit RegisteredPhone gives registration.
        /// </summary>
        public const int WaitTimeout = 15000;
        /// <summary>
        /// RegisteredPhone registers every account it creates with this password.
        /// </summary>
        public const string Password = "secret12";

        public static string NewFolder()
        {
            // Only builds a path, with a 32-hex-digit Guid as the last part; nothing is created
            // here, so callers that write files, such as PairedBoard(byte[]), create directories
            // themselves.
            return Path.Combine(Path.GetTempPath(), "LanraRioTests", Guid.NewGuid().ToString("N"));
        }

        public static string NewUserName()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
        }

        /// <summary>Whether the condition comes to hold within the time.</summary>
        public static bool Within(Func<bool> condition, int milliseconds)
        {
            // Polls every 20 ms. The condition is checked before the deadline, so a condition that
            // already holds returns true at once, and even with zero milliseconds a false
            // condition is checked at least once.
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        public static void Wait(Func<bool> condition, string what, int milliseconds = WaitTimeout)
        {
            // Turns a timeout into an xUnit failure whose message names what was awaited.
            Assert.True(Within(condition, milliseconds), "waited for " + what);
        }

        public static FieldInfo Field(object o, string name)
        {
            // Looks only at private instance fields of the object's runtime type: private fields
            // declared on a base class are not returned, so a wrong name or class gives null and
            // the GetValue that follows throws NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>The data repository as Controller.CreateModelObjects makes it from the context.</summary>
        public static AndroidDataRepository NewDataRepository(Context context)
        {
            // Mode 0 is Android's private mode for the preferences file; paths come from the
            // context, so for a Phone they follow the data folder it was made with.
            return new AndroidDataRepository
            {
                AssetManager = context.Assets,
                SharedPreferences = context.GetSharedPreferences("LanraRio", 0),
                RootFolderPath = context.FilesDir.AbsolutePath,
            };
        }

        // As the register form does; registering leaves the user saved and signed in.
        public static Phone RegisteredPhone(string userName)
        {
            // The Phone constructor repoints StandIn.DataFolder to this new folder.
            var phone = new Phone(NewFolder());
            var registered = new ManualResetEventSlim();
            // Subscribed before Register is called, so a success raised before Register returns,
            // or on another thread, still sets the event.
            phone.UserManager.RegisterSuccess += registered.Set;
            phone.UserManager.Register(new UserWithRoles { UserName = userName, Password = Password, SavePassword = true });
            // Only success is awaited, so a rejected registration shows up as this assertion
            // failing after 15 s.
            Assert.True(registered.Wait(WaitTimeout), "registered");
            return phone;
        }

        /// <summary>The board stand-in started with the arguments and paired as "LanraRio".</summary>
        public static StandInProcess PairedBoard(string arguments)
        {
            // The constructor returns only once the program has printed its listening line, so
            // Address is ready here.
            var board = new StandInProcess("Board", arguments);
            StandIn.Bluetooth = "LanraRio=127.0.0.1:" + board.Address;
            return board;
        }

        /// <summary>The board stand-in paired as "LanraRio", with the ECU on, sending the packets in turn.</summary>
        public static StandInProcess PairedBoard(byte[] packets)
        {
            // A .bin file next to a fresh folder path, so only that path's parent directory needs
            // creating.
            var packetsFile = NewFolder() + ".bin";
            Directory.CreateDirectory(Path.GetDirectoryName(packetsFile));
            File.WriteAllBytes(packetsFile, packets);
            // The path is quoted because the temp path may contain spaces.
            return PairedBoard("--ecu 1 --packets \"" + packetsFile + "\"");
        }

        /// <summary>A phone engine log of 50 packets with the RPM in each, placed as a download leaves it.</summary>
        public static Log PlacePhoneLog(int rpm, LogDataVersionType dataVersion = LogDataVersionType.StatusBytesFormat_9)
        {
            // Header values are fixed; ValuePacketsCount matches the 50 packets the summary
            // promises.
            var log = new Log
            {
                Vin = "VIN456789012", EngineNumber = "E1234567", SerialNumber = "0011223344",
                Ticks = new DateTime(2024, 5, 6, 7, 8, 0).Ticks, ValuePacketsCount = 50,
                SpeedType = LogSpeedType.Normal, EcuType = LogEcuType.Siemens, Type = LogType.Engine,
                DataVersionType = dataVersion,
            };
            // The buffer is log.SizeBytes long and is walked in steps of one value packet for the
            // data version; each packet gets the RPM at offsets 6 and 7 and zeros elsewhere.
            var data = new byte[log.SizeBytes];
            for (int i = 0; i < data.Length; i += LogDataVersion.GetValuePacketSize(dataVersion))
            {
                // The RPM is stored low byte first: 3000 gives 3000 % 256 = 184 here and 3000 /
                // 256 = 11 next, and 11 × 256 + 184 = 3000; the byte casts drop any bits above
                // 65535.
                data[i + 6] = (byte)(rpm % 256);
                data[i + 7] = (byte)(rpm / 256);
            }
            // The header text and raw data go under logHeaders and logData in StandIn.FilesFolder,
            // both named log.FileName.
            Directory.CreateDirectory(Path.Combine(StandIn.FilesFolder, "logHeaders"));
            File.WriteAllText(Path.Combine(StandIn.FilesFolder, "logHeaders", log.FileName), log.SerializedLogHeader);
            Directory.CreateDirectory(Path.Combine(StandIn.FilesFolder, "logData"));
            File.WriteAllBytes(Path.Combine(StandIn.FilesFolder, "logData", log.FileName), data);
            return log;
        }

        // The screen

        /// <summary>A data folder of its own, an empty screen and no errors left on the UI thread.</summary>
        public static void NewScreen()
        {
            // Each UI test gets a fresh data folder, so files and preferences from earlier tests
            // do not leak in.
            StandIn.DataFolder = NewFolder();
            Screen.Reset();
            // Locked because the UI thread may record errors into this same list concurrently.
            lock (UiThread.Errors)
                UiThread.Errors.Clear();
        }

        /// <summary>Clears the screen, gives the network and Bluetooth back; what the app threw on the UI thread fails the test too.</summary>
        public static void EndScreen()
        {
            // Network and Bluetooth are put back before the error check, so a failing assertion
            // does not leave them changed for the next test.
            Screen.Reset();
            StandIn.NetworkConnected = true;
            StandIn.Bluetooth = null;
            Assert.Empty(UiThread.Errors);
        }

        public static LanraRioActivity Launch()
        {
            // WaitIdle lets the launch work queued on the UI thread finish before the test looks
            // at views.
            var activity = (LanraRioActivity)Screen.Launch(typeof(LanraRioActivity));
            UiThread.WaitIdle();
            return activity;
        }

        /// <summary>Connects the main screen's board where Board.Connect goes once its role check passes (the connector's Connect).</summary>
        public static Board ConnectBehindTheRoleCheck()
        {
            // Reads the controller's private boardConnector and board fields by reflection and
            // calls the connector's Connect directly, so Board.Connect and its role check are
            // skipped; the field names must match the controller's.
            var controller = LanraRioActivity.GetController();
            ((IBoardBluetoothConnector)Field(controller, "boardConnector").GetValue(controller)).Connect();
            return (Board)Field(controller, "board").GetValue(controller);
        }

        public static T Find<T>(int id) where T : View
        {
            // FindViewById runs on the UI thread. An id that is not found gives null, and a view
            // of another type makes the cast throw InvalidCastException.
            return UiThread.Invoke(() => (T)Screen.Current.FindViewById(id));
        }

        public static string Text(int id)
        {
            return Find<TextView>(id).Text;
        }

        public static void Type(int id, string text)
        {
            // The assignment runs inside UiThread.Invoke, as the views are changed on the UI
            // thread.
            UiThread.Invoke(() => Find<EditText>(id).Text = text);
        }

        public static void Tap(int id)
        {
            // WaitIdle after the click lets the handlers, and whatever they post, finish before
            // the test reads the screen.
            UiThread.Invoke(() => Find<View>(id).PerformClick());
            UiThread.WaitIdle();
        }

        public static string TextOf(View view)
        {
            // Recurses through view groups, joining child texts with " | ": a row holding labels
            // "A" and "B" reads "A | B", an empty group reads "", and a leaf that is not a
            // TextView throws InvalidCastException.
            var group = view as ViewGroup;
            return group == null ? ((TextView)view).Text
                : string.Join(" | ", Enumerable.Range(0, group.ChildCount).Select(i => TextOf(group.GetChildAt(i))));
        }

        public static string[] Items(int listId)
        {
            var list = Find<ListView>(listId);
            // Each row is built from the adapter with no view to reuse, so every adapter item is
            // read, not just the rows on screen.
            return UiThread.Invoke(() => Enumerable.Range(0, list.Count).Select(i => TextOf(list.Adapter.GetView(i, null, list))).ToArray());
        }

        public static void PickItem(int listId, int position)
        {
            // A null view is passed, with the position used as both position and id; a listener
            // that reads the clicked view gets null.
            UiThread.Invoke(() => Find<ListView>(listId).PerformItemClick(null, position, position));
            UiThread.WaitIdle();
        }

        public static void Until(Func<bool> condition)
        {
            // A 10 s wait for the screen to reach a state, shorter than WaitTimeout.
            Wait(condition, "the screen", 10000);
        }

        public static AlertDialog TopDialog()
        {
            // Any dialog satisfies this wait, including one still open from an earlier step.
            Until(() => Screen.TopDialog != null);
            return (AlertDialog)Screen.TopDialog;
        }

        /// <summary>Picks the item of the dialog on top that starts with the text.</summary>
        public static void Pick(string item)
        {
            var dialog = TopDialog();
            // The first item that starts with the text wins, so "Temp" picks the first item
            // beginning with it; when none matches, FindIndex's -1 is passed to PickItem
            // unchanged.
            UiThread.Invoke(() => dialog.PickItem(Array.FindIndex(dialog.Items, i => i.StartsWith(item))));
            UiThread.WaitIdle();
        }

        public static void Press(DialogButtonType button)
        {
            var dialog = TopDialog();
            UiThread.Invoke(() => dialog.PressButton(button));
            UiThread.WaitIdle();
        }

        /// <summary>Taps the Configuration action and, unless null, picks the setting that starts with the name.</summary>
        public static void RunConfigurationAction(string name)
        {
            // The Configuration row is found by exact match of its rendered text with
            // Resources.ViewUserActionNameConfiguration.
            PickItem(Resource.Id.actionsListView, Array.IndexOf(Items(Resource.Id.actionsListView), Resources.ViewUserActionNameConfiguration));
            if (name != null)
                Pick(name);
        }
    }

    /// <summary>
    /// A stand-in console program (stubs/&lt;project&gt;, this build's configuration) run under Mono as a
    /// child process: its output lines are kept, commands are typed on its stdin, Dispose kills it.
    /// </summary>
    public sealed class StandInProcess : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Filled by the reader thread and read through Lines; every access locks this list.
        /// </summary>
        readonly List<string> lines = new List<string>();

        public StandInProcess(string project, string arguments)
        {
            // Walks up from the test output directory until a stubs/<project> folder exists; if
            // there is none, folder becomes null at the root and the loop throws
            // NullReferenceException.
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", project)))
                folder = folder.Parent;
            // The program's build follows this test assembly's configuration: Debug gives
            // stubs/Board/bin/Debug/net48/Board.exe.
            var configuration = typeof(StandInProcess).Assembly.GetCustomAttribute<AssemblyConfigurationAttribute>().Configuration;
            var exe = Path.Combine(folder.FullName, "stubs", project, "bin", configuration, "net48", project + ".exe");
            // UseShellExecute must be false for stdin and stdout to be redirected.
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            // A background reader drains stdout, so the child never blocks on a full pipe, and the
            // thread does not keep the test process alive; it ends when the stream closes.
            new Thread(() =>
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                    lock (lines)
                        lines.Add(line);
            }) { IsBackground = true }.Start();
            // Waits at most 8 s for the listening line.
            TestHelpers.Wait(() => Lines.Any(l => l.StartsWith("listening ")), project + " listening", 8000);
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate it while the reader keeps adding lines.
        /// </summary>
        public string[] Lines { get { lock (lines) return lines.ToArray(); } }

        /// <summary>The port or URL its line "listening ..." gives.</summary>
        public string Address { get { return Lines.First(l => l.StartsWith("listening ")).Substring("listening ".Length); } }

        public void Type(string command)
        {
            // Flush sends the line to the child at once instead of leaving it in the buffer.
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        public void Kill()
        {
            process.Kill();
            // Returns only after the process has exited.
            process.WaitForExit();
        }

        public void Dispose()
        {
            // Kill runs only while the process is running, since Process.Kill throws
            // InvalidOperationException on a process that has already exited.
            if (!process.HasExited)
                Kill();
            process.Dispose();
        }
    }

    /// <summary>The server stand-in on a free port; the app finds it through LANRARIO_SERVER_URL.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly string LogsFolder = TestHelpers.NewFolder();
        public readonly StandInProcess Process;

        public ServerFixture()
        {
            // Port 0 lets the server pick a free port, which its listening line reports.
            Process = new StandInProcess("LanraRioServer", "0 \"" + LogsFolder + "\"");
            // The variable is set for the whole process, so every later phone in this test run
            // gets this server's address until it is set again.
            Environment.SetEnvironmentVariable("LANRARIO_SERVER_URL", Process.Address);
        }

        public void Dispose()
        {
            Process.Dispose();
        }
    }

    /// <summary>
    /// One phone with a data folder of its own: the model objects made and joined as
    /// Controller.CreateModelObjects and PassModelObjectsReferences make and join them (the banks and
    /// user actions, which only the view uses, left out). It stands where LanraRioActivity stands:
    /// the context the objects are made from and the GCM service, here never registered.
    /// </summary>
    public class Phone : Activity, IGcmService
    {
        public readonly AndroidDataRepository DataRepository;
        public readonly Configuration Configuration = new Configuration();
        public readonly BoardBluetoothConnector BoardConnector = new BoardBluetoothConnector
        {
            DeviceName = "LanraRio",
            DefaultTimeout = 3000,
            BluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter,
        };
        public readonly Board Board = new Board();
        public readonly EngineValuesCollection EngineValues = new EngineValuesCollection();
        public readonly EngineStatusInquirer EngineStatusInquirer = new EngineStatusInquirer { Interval = 400 };
        public readonly ServerConnector ServerConnector = new ServerConnector();
        public readonly LogsCollection Logs = new LogsCollection();
        public readonly AndroidInternetConnection InternetConnection;
        public readonly Server Server = new Server();
        public readonly UserManager UserManager = new UserManager();
        public readonly LocationManager LocationManager;
        public readonly OnlineLocationInquirer OnlineLocationInquirer;
        public readonly RemoteDevicesManager RemoteDevicesManager = new RemoteDevicesManager();
        public readonly OnlineLogManager OnlineLogManager = new OnlineLogManager();
        public readonly ClientMessagesManager Messages = new ClientMessagesManager();
        public readonly PushManager PushManager = new PushManager();

        public readonly string DataFolder;

        public Phone(string dataFolder)
        {
            // The data folder is set first because the repository and system services below are
            // made from this context.
            StandIn.DataFolder = DataFolder = dataFolder;
            DataRepository = TestHelpers.NewDataRepository(this);
            InternetConnection = new AndroidInternetConnection { ConnectivityManager = (Android.Net.ConnectivityManager)GetSystemService(ConnectivityService) };
            LocationManager = (LocationManager)GetSystemService(LocationService);
            OnlineLocationInquirer = new OnlineLocationInquirer(LocationManager);
            // The phone itself answers the GCM calls: an empty registration id, never registered,
            // and Register and Unregister do nothing.
            PushManager.GcmService = this;

            Configuration.DataRepository = DataRepository;
            Configuration.PushManager = PushManager;
            // Set through the type rather than an instance, so it is shared across phones, and the
            // Phone built last decides it.
            BoardProgram.DataRepository = DataRepository;
            Board.Connector = BoardConnector;
            Board.UserManager = UserManager;
            Board.RemoteDevicesManager = RemoteDevicesManager;
            EngineValues.DataRepository = DataRepository;
            EngineValues.Configuration = Configuration;
            EngineValues.Board = Board;
            EngineStatusInquirer.Board = Board;
            EngineStatusInquirer.Values = EngineValues;
            EngineStatusInquirer.Configuration = Configuration;
            ServerConnector.Board = Board;
            ServerConnector.EngineStatusInquirer = EngineStatusInquirer;
            ServerConnector.Server = Server;
            ServerConnector.UserManager = UserManager;
            ServerConnector.OnlineLocationInquirer = OnlineLocationInquirer;
            ServerConnector.OnlineLogManager = OnlineLogManager;
            ServerConnector.RemoteDevicesManager = RemoteDevicesManager;
            ServerConnector.MessagesManager = Messages;
            Logs.DataRepository = DataRepository;
            Logs.Board = Board;
            Logs.UserManager = UserManager;
            Logs.Server = Server;
            Logs.Configuration = Configuration;
            Server.InternetConnection = InternetConnection;
            UserManager.DataRepository = DataRepository;
            UserManager.Server = Server;
            UserManager.Configuration = Configuration;
            OnlineLocationInquirer.ServerConnector = ServerConnector;
            OnlineLocationInquirer.UserManager = UserManager;
            OnlineLocationInquirer.Configuration = Configuration;
            OnlineLocationInquirer.InternetConnection = InternetConnection;
            OnlineLogManager.ServerConnector = ServerConnector;
            OnlineLogManager.EngineStatusInquirer = EngineStatusInquirer;
            OnlineLogManager.Board = Board;
            OnlineLogManager.UserManager = UserManager;
            // The messages manager keeps its data in the repository's Files.
            Messages.Database = DataRepository.Files;
            Messages.RemoteDevicesManager = RemoteDevicesManager;
            Messages.UserManager = UserManager;
            PushManager.Configuration = Configuration;
        }

        /// <summary>
        /// The name of the signed-in user, e.g. the one RegisteredPhone registered.
        /// </summary>
        public string UserName { get { return UserManager.User.UserName; } }

        /// <summary>
        /// Stops the online location and online log work, then drops the board connection.
        /// </summary>
        public void Close()
        {
            OnlineLocationInquirer.Stop();
            OnlineLogManager.Stop();
            Board.Disconnect();
        }

        public string GetRegistrationId() { return ""; }
        public bool IsRegistered() { return false; }
        public void Register() { }
        public void Unregister() { }
    }
}

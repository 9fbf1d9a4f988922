using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Runtime;
using CyraNor;
using Xunit;
using static LanraRio.Tests.TestHelpers;

namespace LanraRio.Tests
{
    /// <summary>
    /// The board stand-in run as a child process on a free port, with its data files in a temp folder, and
    /// a phone whose board objects are joined as Controller.CreateModelObjects / PassModelObjectsReferences
    /// join them. Board and log events are recorded by name; the stand-in's printed lines are kept.
    /// </summary>
    sealed class BoardStandIn : IDisposable
    {
        /// <summary>
        /// Holds the data files written by File and the phone's own folder; Dispose deletes it with
        /// everything in it.
        /// </summary>
        public readonly string Folder = NewFolder();
        /// <summary>
        /// Handlers add to this list while the test reads it, so every access holds its lock.
        /// </summary>
        readonly List<string> events = new List<string>();
        /// <summary>
        /// Both stay null until Start runs, and Dispose checks them before using them.
        /// </summary>
        StandInProcess process;
        Phone phone;

        /// <summary>
        /// These pass straight through to the phone, so they can be used only after Start has run
        /// Join; before that they throw NullReferenceException.
        /// </summary>
        public AndroidDataRepository DataRepository { get { return phone.DataRepository; } }
        public BoardBluetoothConnector Connector { get { return phone.BoardConnector; } }
        public Board Board { get { return phone.Board; } }
        public EngineValuesCollection EngineValues { get { return phone.EngineValues; } }
        public EngineStatusInquirer Inquirer { get { return phone.EngineStatusInquirer; } }
        public LogsCollection Logs { get { return phone.Logs; } }

        /// <summary>
        /// The folder is made here, not in Start, because tests call File before Start to pass the
        /// file's path as an option.
        /// </summary>
        public BoardStandIn()
        {
            Directory.CreateDirectory(Folder);
        }

        /// <summary>Writes a data file for the stand-in and returns its path.</summary>
        public string File(string name, params byte[][] packets)
        {
            var path = Path.Combine(Folder, name);
            // The packets are joined end to end; two 46-byte packets give a 92-byte file.
            System.IO.File.WriteAllBytes(path, packets.SelectMany(p => p).ToArray());
            return path;
        }

        public BoardStandIn Start(params string[] options)
        {
            // Port 0 comes first and each argument is wrapped in quotes, so a path with spaces
            // stays one argument: ("--ecu", "1") becomes "--port" "0" "--ecu" "1". Returning this
            // lets a test chain new BoardStandIn().Start(...) inside a using.
            process = PairedBoard(string.Join(" ", new[] { "--port", "0" }.Concat(options).Select(a => "\"" + a + "\"")));
            Join();
            return this;
        }

        void Join()
        {
            phone = new Phone(Path.Combine(Folder, "phone"));
            // The events are found by name through reflection. A name Board lacks makes GetEvent
            // return null and Join throw, and an event whose delegate type is not Action makes
            // AddEventHandler throw ArgumentException.
            foreach (var name in new[] { "Connected", "Disconnecting", "Disconnected", "StatusReceived", "OldBoardDetected", "ProgramRequiresUpdate", "ProgramUpdated",
                "ProgramUpdateFailed", "DTCCodesUpdated", "DTCCodesCleared", "DealerModeChanged", "KeepClearedDTCChanged", "ScanSpeedChanged",
                "JetNozzleTiltChanged", "PIDAvailabilityChanged", "LoggingEngineStarted", "LoggingEngineStopped", "LoggingCANStarted", "LoggingCANStopped" })
                typeof(Board).GetEvent(name).AddEventHandler(Board, On(name));
            // An error is recorded under the string it carries; the tests expect resource keys
            // here, such as ViewBoardErrorStartLog.
            Board.ErrorOccurred += e => On(e)();
            Logs.Changed += On("LogsChanged");
            Logs.MoveLogStopped += On("MoveLogStopped");
            Logs.ErrorOccurred += e => On(e)();
            Inquirer.Updated += On("Updated");
            // The handler reads AlarmActive while it runs, so the rpm alarm switching on records
            // "AlarmRpmOn" and switching off records "AlarmRpmOff".
            EngineValues.AlarmActiveChanged += t => On("Alarm" + t + (EngineValues[t].AlarmActive ? "On" : "Off"))();
        }

        Action On(string name)
        {
            return () => { lock (events) events.Add(name); };
        }

        public string[] Lines { get { return process.Lines; } }
        /// <summary>
        /// A copy is returned, so callers can enumerate it while handlers keep adding.
        /// </summary>
        public string[] Events { get { lock (events) return events.ToArray(); } }

        public int Count(string name)
        {
            return Events.Count(e => e == name);
        }

        public void WaitFor(Func<bool> condition)
        {
            Assert.True(Within(condition, 8000), "condition not met; events: " + string.Join(", ", Events.Distinct()));
        }

        /// <summary>Waits until the event has been recorded count times in all.</summary>
        public void WaitFor(string name, int count = 1, int milliseconds = 8000)
        {
            // The count is cumulative since Join: to wait for the next occurrence, a test passes
            // Count(name) + 1, as the logging test does with Updated.
            Assert.True(Within(() => Count(name) >= count, milliseconds), name + " x" + count + " not seen; events: " + string.Join(", ", Events.Distinct()));
        }

        /// <summary>Waits until the stand-in has printed the line (a command and its answer).</summary>
        public void WaitForLine(string line)
        {
            // Lines starting with S# are left out of the failure message; the test on ECU status
            // treats these as the status answers.
            Assert.True(Within(() => Lines.Contains(line), 8000), "board did not print \"" + line + "\"; it printed: " + string.Join(" | ", Lines.Where(l => !l.StartsWith("S#"))));
        }

        /// <summary>Connects as Board.Connect does once the role check has passed, and waits for the status.</summary>
        public void Connect()
        {
            // A board that needs an update or is too old never sends the status, so tests
            // expecting those outcomes call Connector.Connect directly instead.
            Connector.Connect();
            WaitFor("StatusReceived");
        }

        /// <summary>A line typed to the stand-in ("ecu 0|1").</summary>
        public void Type(string line)
        {
            process.Type(line);
        }

        public void Kill()
        {
            process.Kill();
        }

        public void Dispose()
        {
            if (phone != null)
                Connector.Disconnect();
            if (process != null)
                process.Dispose();
            try
            {
                // An IOException, such as one from a file still open, leaves the folder behind
                // instead of failing the test.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Every job of the board (issue 4) through Board, BoardBluetoothConnector, EngineValuesCollection,
    /// EngineStatusInquirer and LogsCollection against the running board stand-in. Board access needs a
    /// role only the vendor's server grants: each test starts behind that check, at the connector's Connect().
    /// </summary>
    [Collection("Android")]
    public class BoardTests
    {
        /// <summary>A StatusBytesFormat_9 packet from a Siemens ECU: engine temperature, rpm.</summary>
        static byte[] Packet(int tempEngine, int rpm)
        {
            // A 46-byte packet with every other byte zero. The temperature is stored offset by 60,
            // so 90 gives byte 150. The rpm takes bytes 6 and 7 in the machine's byte order; on a
            // little-endian machine 5000 (0x1388) gives 0x88, 0x13.
            var packet = new byte[46];
            packet[1] = (byte)(tempEngine + 60);
            BitConverter.GetBytes((ushort)rpm).CopyTo(packet, 6);
            return packet;
        }

        static Log[] BoardLogs(BoardStandIn b)
        {
            // Logs already moved to the phone are excluded, so this lists only what the board
            // reports.
            return b.Logs.GetLogs().Where(l => l.Location == LogLocation.OnBoard).ToArray();
        }

        // Jobs

        [Fact]
        public void ConnectReadsTheProgramNumberThenTheBoardStatus()
        {
            using (var b = new BoardStandIn().Start("--ecu", "1", "--ecu500", "1", "--keep-cleared", "1", "--fast", "1", "--pid", "0x0005",
                "--tilt", "3,50", "--vin", "VIN456789012", "--engine", "E1234567", "--serial", "0AFF102030"))
            {
                b.Connect();

                Assert.True(b.Board.IsConnected);
                Assert.True(b.Board.IsConnectedWithEcu);
                Assert.Equal("0.84", b.Board.ProgramNumber.ToString());
                Assert.Equal("VIN456789012", b.Board.Vin);
                Assert.Equal("E1234567", b.Board.EngineNumber);
                Assert.Equal("0AFF102030", b.Board.SerialNumber);
                Assert.Equal(LogEcuType.Bosch, b.Board.EcuType);
                Assert.False(b.Board.DealerMode);
                Assert.True(b.Board.KeepClearedDTC);
                Assert.Equal(LogSpeedType.Fast, b.Board.DataSpeed);
                Assert.Equal(JetNozzleTiltType.UpAboveSpeed, b.Board.JetNozzleTilt.Type);
                Assert.Equal(50, b.Board.JetNozzleTilt.Speed);
                // The mask 0x0005 is binary 0101, so PIDs 0 and 2 are available and PIDs 1 and 3
                // are not.
                Assert.Equal(new[] { true, false, true, false }, Enumerable.Range(0, 4).Select(b.Board.PIDAvailability.IsPIDAvailable));
                // Lines arrive from the process asynchronously, so the test waits for two answers
                // before checking that V# (program number) was answered before T# (status).
                Wait(() => b.Lines.Count(l => l.Contains(" -> ")) >= 2, "two answers");
                Assert.Equal(new[] { "V#", "T#" }, b.Lines.Where(l => l.Contains(" -> ")).Take(2).Select(l => l.Substring(0, 2)));
            }
        }

        [Fact]
        public void LiveValuesArePolledDecodedAndRaiseValueAlarms()
        {
            using (var b = new BoardStandIn())
            {
                // The alarm is saved before connecting. The first packet's 5000 rpm is above the
                // 4000 threshold and the second's 1000 is below it, so the alarm turns on and then
                // off.
                b.Start("--ecu", "1", "--packets", b.File("packets.bin", Packet(90, 5000), Packet(85, 1000)));
                b.EngineValues.SaveValueAlarm(StatusValueType.Rpm, 4000);
                b.Connect();

                b.WaitFor("AlarmRpmOn");
                Assert.Equal(5000, b.EngineValues[StatusValueType.Rpm].BaseValue);
                Assert.Equal(90, b.EngineValues[StatusValueType.TempEngine].BaseValue);
                b.WaitFor("AlarmRpmOff");
                Assert.Equal(1000, b.EngineValues[StatusValueType.Rpm].BaseValue);
                Assert.Equal(85, b.EngineValues[StatusValueType.TempEngine].BaseValue);
                // One byte more than the 46-byte packet: the ECU flag that ends each S# answer.
                Assert.Equal(47, b.Inquirer.GetEngineValuesAnswer().Length);
            }
        }

        [Fact]
        public void ProgramUpdateSendsTheBundledProgram()
        {
            using (var b = new BoardStandIn())
            {
                var received = Path.Combine(b.Folder, "received.hex");
                b.Start("--version", "0.70", "--program-out", received);
                b.Connector.Connect();
                b.WaitFor("ProgramRequiresUpdate");

                b.Board.TransferProgramUpdate();

                b.WaitFor("ProgramUpdated");
                Assert.Equal(System.IO.File.ReadAllBytes(Path.Combine(StandIn.AppFolder, "Assets", "LanraRioBT.hex")), System.IO.File.ReadAllBytes(received));
            }
        }

        [Fact]
        public void ProgramUpdateWithoutAnAcknowledgementFails()
        {
            // --mute-chunk 1 holds back the acknowledgement of a chunk. The update then fails and
            // the link drops, unlike --fail U below, where the link stays up.
            using (var b = new BoardStandIn().Start("--version", "0.70", "--mute-chunk", "1"))
            {
                b.Connector.Connect();
                b.WaitFor("ProgramRequiresUpdate");

                b.Board.TransferProgramUpdate();

                b.WaitFor("ProgramUpdateFailed", 1, 10000);
                Assert.Equal(0, b.Count("ProgramUpdated"));
                Assert.False(b.Board.IsConnected);
            }
        }

        [Fact]
        public void EngineAndCanLogsAreRecordedListedDownloadedAndDeleted()
        {
            using (var b = new BoardStandIn())
            {
                var packets = new[] { Packet(90, 3000), Packet(91, 3100) };
                var can = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
                b.Start("--ecu", "1", "--engine", "E1234567", "--packets", b.File("packets.bin", packets), "--can-packets", b.File("can.bin", can));
                b.Connect();
                b.WaitFor("LogsChanged");
                var started = DateTime.Now;

                // Each pair starts logging, waits for three fresh polls so the log holds packets
                // (the check below wants at least two), then stops logging and waits for one more
                // listing that includes the new log.
                foreach (var startStop in new Action[] { b.Board.StartStopEngineLogging, b.Board.StartStopCANMessagesLogging, b.Board.StartStopCANAll250Logging, b.Board.StartStopCANAll500Logging })
                {
                    startStop();
                    b.WaitFor("Updated", b.Count("Updated") + 3);
                    var listings = b.Count("LogsChanged");
                    startStop();
                    b.WaitFor("LogsChanged", listings + 1);
                }

                Assert.Equal(new[] { "LoggingEngineStarted", "LoggingEngineStopped", "LoggingCANStarted", "LoggingCANStopped" }, b.Events.Where(e => e.StartsWith("Logging")).Distinct());
                var listed = BoardLogs(b).OrderBy(l => l.BoardLogId).ToArray();
                Assert.Equal(new[] { LogType.Engine, LogType.CAN, LogType.AllCAN, LogType.AllCAN }, listed.Select(l => l.Type).ToArray());
                // The expected ECU types: Siemens for the engine, CAN and 250 CAN-all logs, but
                // Bosch for the 500 CAN-all log, though --ecu500 is not set.
                Assert.Equal(new[] { LogEcuType.Siemens, LogEcuType.Siemens, LogEcuType.Siemens, LogEcuType.Bosch }, listed.Select(l => l.EcuType).ToArray());
                Assert.All(listed, l => Assert.Equal("E1234567", l.EngineNumber));
                // Creation dates may start up to one second before the first start, which allows
                // for a clock that rounds to whole seconds.
                Assert.All(listed, l => Assert.InRange(l.CreationDate, started.AddSeconds(-1), DateTime.Now));
                Assert.All(listed, l => Assert.True(l.ValuePacketsCount >= 2));

                var engineLog = listed[0];
                b.Logs.GetLogFromBoard(engineLog);
                b.WaitFor("MoveLogStopped");
                b.WaitFor(() => engineLog.Location == LogLocation.OnMobile);
                var data = System.IO.File.ReadAllBytes(Path.Combine(StandIn.FilesFolder, "logData", engineLog.FileName));
                // Each packet is 46 bytes, so two packets make 92 bytes. Every slice must equal
                // one of the sent packets, but their order is not checked.
                Assert.Equal(engineLog.ValuePacketsCount * 46, data.Length);
                Assert.All(Enumerable.Range(0, engineLog.ValuePacketsCount), i => Assert.Contains(packets, p => p.SequenceEqual(data.Skip(i * 46).Take(46))));
                // A fresh collection over the same repository sees only the downloaded log, so
                // board logs are not stored on the phone.
                var onPhone = Assert.Single(new LogsCollection { DataRepository = b.DataRepository }.GetLogs());
                Assert.Equal(engineLog.Id, onPhone.Id);
                Assert.Equal(engineLog.ValuePacketsCount, onPhone.ValuePacketsCount);

                // DeleteLog takes an index into GetLogs. The board prints the id as two hex digits
                // with the answer 00, so id 2 gives "D 02 # -> 00".
                b.Logs.DeleteLog(b.Logs.GetLogs().IndexOf(listed[1]));
                b.WaitForLine("D " + listed[1].BoardLogId.ToString("X2") + " # -> 00");
                Assert.DoesNotContain(listed[1], b.Logs.GetLogs());
            }
        }

        [Fact]
        public void DtcCodesAreReadAndCleared()
        {
            using (var b = new BoardStandIn().Start("--dtc", "0123", "--dtc", "0420"))
            {
                b.Connect();
                var progress = new List<int>();
                b.Board.ProcessingProgressed += progress.Add;

                b.Board.ReadDTCCodes();
                b.WaitFor("DTCCodesUpdated");
                Assert.Equal(new[] { "P0123", "P0420" }, b.Board.DtcCodesList.Select(c => c.Name));
                // The test expects two progress reports, each of 1, for the two codes.
                Assert.Equal(new[] { 1, 1 }, progress);

                b.Board.ClearDTCCodes();
                b.WaitFor("DTCCodesCleared");
                b.Board.ReadDTCCodes();
                b.WaitFor("DTCCodesUpdated", 2);
                Assert.Empty(b.Board.DtcCodesList);
            }
        }

        [Fact]
        public void SettingsAreChangedOnTheBoard()
        {
            using (var b = new BoardStandIn().Start("--ecu", "1"))
            {
                b.Connect();
                // Only the events raised after connecting are compared.
                var before = b.Events.Length;

                b.Board.ChangeKeepClearedDTC();
                b.Board.ChangeScanSpeed();
                b.Board.ChangePIDAvailability(3);
                b.Board.ChangeJetNozzleTilt(new JetNozzleTilt { Type = JetNozzleTiltType.UpAboveSpeed, Speed = 50 });
                b.Board.ChangeDealerMode();
                b.Board.ChangeDealerMode();
                b.Board.ChangeKeepClearedDTC();

                // The order is checked with no wait, so each Change call must raise its event
                // before it returns.
                Assert.Equal(new[] { "KeepClearedDTCChanged", "ScanSpeedChanged", "PIDAvailabilityChanged", "JetNozzleTiltChanged", "DealerModeChanged", "DealerModeChanged", "KeepClearedDTCChanged" },
                    b.Events.Skip(before).Where(e => e.EndsWith("Changed") && e != "LogsChanged"));
                // KeepClearedDTC and DealerMode were each toggled twice, so both end off.
                Assert.False(b.Board.KeepClearedDTC);
                Assert.False(b.Board.DealerMode);
                Assert.True(b.Board.FastScanSpeed);
                Assert.True(b.Board.PIDAvailability.IsPIDAvailable(3));
                Assert.Equal(50, b.Board.JetNozzleTilt.Speed);
                // The bytes the board received: PID 3 is the mask 0x0008 (K 08 00), and a tilt of
                // type 3 at speed 50 is J 03 32, since 50 is 0x32.
                foreach (var line in new[] { "l 01 # -> 00", "E 01 # -> 00", "K 08 00 # -> 00", "J 03 32 # -> 00", "F 01 # -> 00", "F 00 # -> 00", "l 00 # -> 00" })
                    b.WaitForLine(line);
            }
        }

        [Fact]
        public void DisconnectDropsTheBoardLogsAndStopsPolling()
        {
            using (var b = new BoardStandIn())
            {
                b.Start("--ecu", "1", "--log", "0,0," + DateTime.Now.Ticks + "," + b.File("log.bin", Packet(90, 3000)));
                b.Connect();
                b.WaitFor("LogsChanged");
                Assert.Single(BoardLogs(b));

                b.Board.Disconnect();

                // Disconnect is checked at once, so both events must be raised before it returns.
                Assert.Equal(new[] { "Disconnecting", "Disconnected" }, b.Events.Where(e => e.StartsWith("Disconnect")));
                Assert.Empty(BoardLogs(b));
                var polls = b.Count("Updated");
                // A second with no new Updated events shows that polling ended with the link.
                Thread.Sleep(1000);
                Assert.Equal(polls, b.Count("Updated"));
            }
        }

        [Fact]
        public void BoardGoingAwayLosesTheLink()
        {
            using (var b = new BoardStandIn())
            {
                b.Start("--ecu", "1", "--log", "0,0," + DateTime.Now.Ticks + "," + b.File("log.bin", Packet(90, 3000)));
                b.Connect();
                b.WaitFor("LogsChanged");
                Assert.Single(BoardLogs(b));

                // The process ends with no disconnect from the phone, so the app must notice the
                // lost link by itself.
                b.Kill();

                b.WaitFor("Disconnected");
                Assert.Contains("Connection lost", b.Events);
                Assert.False(b.Board.IsConnected);
                Assert.Empty(BoardLogs(b));
                // The connector's private socket field is read by reflection, to check that the
                // lost link released it.
                b.WaitFor(() => Field(b.Connector, "socket").GetValue(b.Connector) == null);
            }
        }

        // Rules the jobs rest on

        [Theory]
        [InlineData("0.45", "OldBoardDetected")]
        [InlineData("0.67", "OldBoardDetected")]
        [InlineData("0.68", "ProgramRequiresUpdate")]
        [InlineData("0.83", "ProgramRequiresUpdate")]
        [InlineData("1.00", "StatusReceived")]
        public void ProgramNumberDecidesBetweenOldBoardUpdateAndStatus(string version, string outcome)
        {
            // The expected outcomes: 0.45 and 0.67 are too old, 0.68 to 0.83 need an update, and
            // 1.00 gets the status.
            using (var b = new BoardStandIn().Start("--version", version))
            {
                b.Connector.Connect();

                b.WaitFor(outcome);
                // The pause gives a wrong second outcome time to show up before the check that
                // only one happened.
                Thread.Sleep(300);
                Assert.Equal(new[] { outcome }, b.Events.Intersect(new[] { "OldBoardDetected", "ProgramRequiresUpdate", "StatusReceived" }));
                // The 36-byte answer to the status request appears only in the status case, so the
                // other outcomes never ask for the status.
                Assert.Equal(outcome == "StatusReceived", b.Lines.Contains("T# -> 36 bytes"));
            }
        }

        [Fact]
        public void StatusIsAskedAgainUntilTheEcuIsConnectedThenPollingStarts()
        {
            using (var b = new BoardStandIn().Start("--ecu", "0"))
            {
                b.Connect();
                b.WaitFor("StatusReceived", 2);
                Assert.False(b.Board.IsConnectedWithEcu);
                Assert.Equal(0, b.Count("Updated"));

                b.Type("ecu 1");

                b.WaitFor("Updated");
                Assert.True(b.Board.IsConnectedWithEcu);

                // The ECU flag that ends each S# answer is watched too.
                b.Type("ecu 0");
                b.WaitFor(() => !b.Board.IsConnectedWithEcu);
            }
        }

        [Fact]
        public void LogDataArriveInBlocksOfAtMost2000Packets()
        {
            using (var b = new BoardStandIn())
            {
                // The temperature is taken modulo 100, so temperature plus 60 stays within a byte
                // (at most 159); the rpm equals the index, at most 4499.
                var packets = Enumerable.Range(0, 4500).Select(i => Packet(i % 100, i)).ToArray();
                b.Start("--ecu", "0", "--log", "1,1," + DateTime.Now.Ticks + "," + b.File("log.bin", packets));
                b.Connect();
                b.WaitFor("LogsChanged");
                var log = Assert.Single(BoardLogs(b));
                Assert.Equal(4500, log.ValuePacketsCount);
                Assert.Equal(LogSpeedType.Fast, log.SpeedType);
                // At Fast speed, 4500 packets are shown as 225 seconds, or 00h:03m:45s, which is
                // 20 packets a second.
                Assert.EndsWith("00h:03m:45s", log.ToString());
                var progress = new List<int>();
                b.Logs.MoveLogProgressed += progress.Add;

                b.Logs.GetLogFromBoard(log);

                b.WaitFor("MoveLogStopped", 1, 20000);
                // 4500 packets arrive as 2000 + 2000 + 500, and each report gives the block's
                // size, not a running total.
                Assert.Equal(new[] { 2000, 2000, 500 }, progress);
                Assert.Equal(packets.SelectMany(p => p), System.IO.File.ReadAllBytes(Path.Combine(StandIn.FilesFolder, "logData", log.FileName)));
            }
        }

        [Fact]
        public void DownloadCutShortKeepsNoPartialData()
        {
            using (var b = new BoardStandIn())
            {
                // 4500 packets need three blocks, so killing the process at the first progress
                // report cuts the download short.
                b.Start("--log", "0,0," + DateTime.Now.Ticks + "," + b.File("log.bin", Enumerable.Repeat(Packet(90, 3000), 4500).ToArray()));
                b.Connect();
                b.WaitFor("LogsChanged");
                var log = BoardLogs(b)[0];
                b.Logs.MoveLogProgressed += packets => b.Kill();

                b.Logs.GetLogFromBoard(log);

                b.WaitFor("ViewLogErrorGetFromBoard", 1, 10000);
                Assert.False(System.IO.File.Exists(Path.Combine(StandIn.FilesFolder, "logData", log.FileName)));
                // Nothing is left: the board's logs went with the link, and the partial download
                // was not kept on the phone.
                Assert.Empty(b.Logs.GetLogs());
            }
        }

        [Fact]
        public void CommandsAnsweredWithTheFailureByteReportTheirErrorAndKeepTheLink()
        {
            using (var b = new BoardStandIn())
            {
                b.Start("--fail", "LiFlEKJDG", "--log", "0,0," + DateTime.Now.Ticks + "," + b.File("log.bin", Packet(90, 3000)));
                b.Connect();
                b.WaitFor("LogsChanged");
                var log = BoardLogs(b)[0];

                b.Board.StartStopEngineLogging();
                b.Board.ClearDTCCodes();
                b.Board.ChangeDealerMode();
                b.Board.ChangeKeepClearedDTC();
                b.Board.ChangeScanSpeed();
                b.Board.ChangePIDAvailability(0);
                b.Board.ChangeJetNozzleTilt(new JetNozzleTilt { Type = JetNozzleTiltType.Down });
                b.Logs.GetLogFromBoard(log);
                // Waiting here keeps the download error ahead of the delete error, in the order
                // the assertion below expects.
                b.WaitFor("ViewLogErrorGetFromBoard");
                b.Logs.DeleteLog(0);

                var errors = new[] { "ViewBoardErrorStartLog", "ViewBoardClearDTCCodesError", "ViewBoardChangeDealerModeError", "ViewBoardChangeKeepClearedDTCError",
                    "ViewBoardChangeFastScanSpeedError", "ViewBoardChangePIDAvailabilityError", "ViewBoardChangeJetNozzleTiltError", "ViewLogErrorGetFromBoard", "ViewLogErrorDeleteFromBoard" };
                Assert.Equal(errors, b.Events.Where(e => e.StartsWith("View")));
                // Each error name must also be a key in the app's resources.
                Assert.All(errors, e => Assert.NotNull(CyraNor.Properties.Resources.ResourceManager.GetString(e)));
                Assert.True(b.Board.IsConnected);
                // A refused command leaves the board's state as it was.
                Assert.False(b.Board.IsLoggingEngine || b.Board.DealerMode || b.Board.KeepClearedDTC || b.Board.FastScanSpeed);
                Assert.Equal(JetNozzleTiltType.Off, b.Board.JetNozzleTilt.Type);
                Assert.Empty(b.Logs.GetLogs());
            }
        }

        [Fact]
        public void StopAndProgramUpdateRefusedByTheBoardFail()
        {
            using (var b = new BoardStandIn().Start("--logging", "L", "--fail", "P"))
            {
                b.Connect();
                Assert.True(b.Board.IsLoggingEngine);

                b.Board.StartStopEngineLogging();

                Assert.Contains("ViewBoardErrorStopLog", b.Events);
                Assert.True(b.Board.IsLoggingEngine);
            }
            using (var b = new BoardStandIn().Start("--version", "0.70", "--fail", "U"))
            {
                b.Connector.Connect();
                b.WaitFor("ProgramRequiresUpdate");

                b.Board.TransferProgramUpdate();

                b.WaitFor("ProgramUpdateFailed");
                Assert.True(b.Board.IsConnected);
            }
        }

        [Fact]
        public void DealerModeRefusesTheCommandsItLocksAndStopsPolling()
        {
            using (var b = new BoardStandIn().Start("--ecu", "1", "--dtc", "0123"))
            {
                b.Connect();
                b.WaitFor("Updated");
                b.Board.ChangeDealerMode();
                Assert.True(b.Board.DealerMode);
                var polls = b.Count("Updated");

                b.Board.ReadDTCCodes();
                b.Board.ClearDTCCodes();
                b.Board.ChangeScanSpeed();
                b.Board.ChangePIDAvailability(0);
                b.Board.ChangeJetNozzleTilt(new JetNozzleTilt { Type = JetNozzleTiltType.Up });
                b.Board.StartStopEngineLogging();
                b.Board.StartStopCANMessagesLogging();

                // All seven commands are refused on the phone while dealer mode is on.
                Assert.Equal(7, b.Count("ViewBoardInDealerModeError"));
                // None of these command letters reached the board and got an answer.
                Assert.DoesNotContain(b.Lines, l => l.Length > 0 && "jiEKJLM".Contains(l[0]) && l.Contains(" -> "));
                Thread.Sleep(1000);
                // One more poll is allowed, since one may already have been under way when dealer
                // mode turned on.
                Assert.InRange(b.Count("Updated"), polls, polls + 1);

                // CAN-all logging at 250 is still allowed in dealer mode.
                b.Board.StartStopCANAll250Logging();
                Assert.True(b.Board.IsLoggingCAN);
                // Turning dealer mode off lets ReadDTCCodes through again.
                b.Board.ChangeDealerMode();
                b.Board.ReadDTCCodes();
                b.WaitFor("DTCCodesUpdated");
                Assert.Equal("P0123", b.Board.DtcCodesList.Single().Name);
            }
        }

        [Theory]
        [InlineData("V")]
        [InlineData("T")]
        [InlineData("C")]
        public void UnansweredCrucialCommandDropsTheLink(string letter)
        {
            using (var b = new BoardStandIn().Start("--mute", letter))
            {
                b.Connector.Connect();

                b.WaitFor("Disconnected");
                Assert.False(b.Board.IsConnected);
                Wait(() => b.Lines.Contains(letter + "# -> no answer (muted)"), "the muted command");
            }
        }
    }
}

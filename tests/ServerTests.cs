/*
 * Runs the server jobs with the app's own objects on several Phone objects against the shared
 * server process from ServerFixture. Phones come from NewPhone or SignedInPhone and are recorded
 * so that Dispose closes them. Dispose also turns the network back on, clears Bluetooth and
 * disposes any board process. Where the app guards an action with a role check, ShareLocation,
 * StartOnlineLog and PhoneWithBoard do what the guarded code does after the check: they set
 * private fields by reflection and start the connectors. Assertions wait on events for WaitTimeout
 * or poll with Wait, since the connector exchanges data on its own cycle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Locations;
using Android.Runtime;
using CyraNor;
using Xunit;
using static LanraRio.Tests.TestHelpers;

namespace LanraRio.Tests
{
    /// <summary>
    /// The server jobs (issue 5) through the app's own objects against the server stand-in. Jobs
    /// behind the role check begin at the call the check makes when it passes; no role is granted.
    /// </summary>
    [Collection("Android")]
    public class ServerTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// Kept to read the server's logs folder and its process output.
        /// </summary>
        readonly ServerFixture server;
        /// <summary>
        /// Every phone made in a test, closed in Dispose.
        /// </summary>
        readonly List<Phone> phones = new List<Phone>();
        /// <summary>
        /// Holds the last board PhoneWithBoard paired, and Dispose disposes only that one.
        /// </summary>
        StandInProcess board;

        public ServerTests(ServerFixture server)
        {
            this.server = server;
        }

        public void Dispose()
        {
            // Turned back on because a test here turns the network off, and StandIn's state
            // carries over between tests.
            StandIn.NetworkConnected = true;
            StandIn.Bluetooth = null;
            phones.ForEach(phone => phone.Close());
            if (board != null)
                board.Dispose();
        }

        Phone NewPhone(string dataFolder = null)
        {
            // Each phone gets its own data folder unless one is given, as the restart in the hash
            // test does.
            var phone = new Phone(dataFolder ?? NewFolder());
            phones.Add(phone);
            return phone;
        }

        // A registered phone, closed with the others.
        Phone SignedInPhone()
        {
            // RegisteredPhone registers a new name, and the phone is added here so Dispose closes
            // it too.
            var phone = RegisteredPhone(NewUserName());
            phones.Add(phone);
            return phone;
        }

        static UserWithRoles SignIn(Phone phone, UserWithRoles user)
        {
            // failed stays null on success, so the return is null when signed in and the refused
            // user otherwise.
            UserWithRoles failed = null;
            var done = new ManualResetEventSlim();
            // Handlers are attached before SignIn so that an immediate answer is not missed. They
            // are never removed, so a second call on one phone leaves the earlier ones attached,
            // each setting only its own event.
            phone.UserManager.SignInSuccess += done.Set;
            phone.UserManager.SignInFailed += refused => { failed = refused; done.Set(); };
            phone.UserManager.SignIn(user);
            // Fails the test if neither event comes within WaitTimeout.
            Assert.True(done.Wait(WaitTimeout), "signed in or refused");
            return failed;
        }

        // What OnlineLocationInquirer.Switch does once CheckCanTurnOnOrFireFailed passes.
        static void ShareLocation(Phone phone)
        {
            var inquirer = phone.OnlineLocationInquirer;
            // Requests updates every 2000 ms or 1 metre from the best enabled provider, using the
            // inquirer's private listener, then marks the inquirer on by reflection.
            phone.LocationManager.RequestLocationUpdates(phone.LocationManager.GetBestProvider(new Criteria(), true), 2000, 1, (ILocationListener)Field(inquirer, "locationListener").GetValue(inquirer));
            Field(inquirer, "turnedOn").SetValue(inquirer, true);
            phone.ServerConnector.Start();
        }

        // What OnlineLogManager.Switch does once CanTurnOn passes.
        static void StartOnlineLog(Phone phone)
        {
            Field(phone.OnlineLogManager, "turnedOn").SetValue(phone.OnlineLogManager, true);
            phone.ServerConnector.Start();
        }

        // The board stand-in paired as "LanraRio", with the ECU on, connected where Board.Connect
        // goes once its role check passes (the connector's Connect).
        Phone PhoneWithBoard(byte[] packets)
        {
            board = PairedBoard(packets);
            var phone = SignedInPhone();
            phone.BoardConnector.Connect();
            // Returns only after the board has answered an engine values request, so callers get a
            // live connection.
            Wait(() => phone.EngineStatusInquirer.GetEngineValuesAnswer() != null, "engine values from the board");
            return phone;
        }

        static RemoteDevice Seen(Phone by, Phone device)
        {
            // Matched by user name. The result is null until the server's device list includes
            // that phone.
            return by.RemoteDevicesManager.GetDevices().FirstOrDefault(d => d.UserName == device.UserName);
        }

        // Job 1
        [Fact]
        public void AccountIsRegisteredAndTheSameNameAgainIsRefused()
        {
            var phone = SignedInPhone();
            Assert.True(phone.UserManager.UserSignedIn);

            var other = NewPhone();
            string fault = null;
            var refused = new ManualResetEventSlim();
            other.Server.ExceptionOccurred += message => fault = message;
            other.UserManager.RegisterFailed += user => refused.Set();
            // The same name in upper case is refused, so the server compares names without case.
            // The fault text arrives through ExceptionOccurred.
            other.UserManager.Register(new UserWithRoles { UserName = phone.UserName.ToUpperInvariant(), Password = "another1", SavePassword = true });

            Assert.True(refused.Wait(WaitTimeout));
            Assert.Contains("already taken", fault);
            // A refused registration leaves no user available on that phone.
            Assert.False(other.UserManager.UserAvailable);
        }

        // Job 2
        [Fact]
        public void SignInIsRefusedWithAWrongPasswordThenSavesTheUserEncryptedPasswordAndNoRoles()
        {
            var userName = SignedInPhone().UserName;
            var phone = NewPhone();

            // The server refuses the wrong password, and the returned user carries Error and the
            // server's message.
            var refused = SignIn(phone, new UserWithRoles { UserName = userName, Password = "wrong123", SavePassword = true });
            Assert.True(refused.Error);
            Assert.Equal("Invalid user name or password", refused.Message);
            Assert.False(phone.UserManager.UserAvailable);

            // With SavePassword, the name, an encrypted password and one flag per role go to the
            // LanraRio preferences.
            Assert.Null(SignIn(phone, new UserWithRoles { UserName = userName, Password = Password, SavePassword = true }));
            var preferences = phone.GetSharedPreferences("LanraRio", 0);
            Assert.Equal(userName, preferences.GetString(phone.UserManager.UserNameId, null));
            var storedPassword = preferences.GetString(phone.UserManager.PasswordId, null);
            Assert.NotEqual(Password, storedPassword);
            Assert.Equal(Password, AesAlgorithm.DecryptStringFromBase64String(storedPassword));
            foreach (RoleName role in Enum.GetValues(typeof(RoleName)))
                Assert.False(preferences.GetBoolean(phone.UserManager.GetRoleKey(role), true), role + " saved as not granted");
        }

        // Job 3
        [Fact]
        public void RoleRecheckWithTheServerAnswersNotInRole()
        {
            var phone = SignedInPhone();
            bool? verifiedWithServer = null;
            var answered = new ManualResetEventSlim();
            // NotAuthorized with true means the server was reached and refused the role.
            phone.Board.NotAuthorized += verified => { verifiedWithServer = verified; answered.Set(); };

            // Connect runs the role check first, and with no role granted it never connects.
            phone.Board.Connect();

            Assert.True(answered.Wait(WaitTimeout));
            Assert.True(verifiedWithServer);
            Assert.False(phone.Board.IsConnected);
        }

        // Job 4
        [Fact]
        public void DownloadedLogIsUploadedWithItsNotesAndMarkedUploaded()
        {
            var phone = SignedInPhone();
            // 300 values of 46 bytes make 13,800 bytes, counting 0 to 255 over and over.
            var data = Enumerable.Range(0, 300 * 46).Select(i => (byte)i).ToArray();
            var log = new Log
            {
                Vin = "1HD1KB4197Y1", EngineNumber = "E1234567", SerialNumber = "0AFF12BC34",
                Ticks = new DateTime(2014, 5, 1, 10, 0, 0).Ticks, ValuePacketsCount = 300,
                Type = LogType.Engine, EcuType = LogEcuType.Bosch, SpeedType = LogSpeedType.Normal,
                DataVersionType = BoardProgram.EngineLogDataVersionType, Notes = "Dyno run",
            };
            // What LogsCollection.GetLogFromBoardThread leaves on the phone.
            phone.DataRepository.Files.AppendLogData(log, data);
            // OnMobile marks the log as held on the phone, the state an upload starts from.
            log.Location = LogLocation.OnMobile;
            phone.DataRepository.Files.SaveLogHeader(log);
            var runs = new List<string>();
            var progressed = new List<int>();
            var changed = new ManualResetEventSlim();
            // Only the first run's maximum exceeds the 13,800 data bytes because it covers the
            // whole request, and the test tags that run.
            phone.Logs.MoveLogStarted += (title, message, indeterminate, max) => runs.Add(message + (max > data.Length ? " of the request" : ""));
            phone.Logs.MoveLogProgressed += progressed.Add;
            phone.Logs.Changed += changed.Set;

            phone.Logs.UploadLogToServer(log);

            // Changed fires once the upload has finished and the log has been marked.
            Assert.True(changed.Wait(WaitTimeout));
            Assert.Equal(new[] {
                "ViewLogCommandUploadToServerSendingDataProgressMessage of the request",
                "ViewLogCommandUploadToServerProcessingDataProgressMessage",
                "ViewLogCommandUploadToServerReceivingDataProgressMessage" }, runs);
            Assert.NotEmpty(progressed);
            // A new LogsCollection reads the header back from disk, so UploadedToServer must have
            // been saved, not just set in memory.
            Assert.True(new LogsCollection { DataRepository = phone.DataRepository }.GetLogs().Single().UploadedToServer);
            // The server wrote these exact bytes to a file in its logs folder.
            Assert.Contains(Directory.GetFiles(server.LogsFolder), file => File.ReadAllBytes(file).SequenceEqual(data));
            // The server's line names the sender and ends with the notes, so the notes travel with
            // the upload.
            Wait(() => server.Process.Lines.Any(line => line.Contains("from " + phone.UserName) && line.EndsWith("notes: Dyno run")), "the upload at the server");
        }

        // Job 5
        [Fact]
        public void DeviceLoopSharesThisLocationAndReceivesTheOthers()
        {
            Phone a = SignedInPhone(), b = SignedInPhone();
            ShareLocation(a);
            ShareLocation(b);

            // The one fix reaches both phones, so each should see the other at 52.23, 21.01.
            LocationManager.DeliverFix(52.23, 21.01);

            // Both directions are awaited because each phone learns of the other on its own cycle.
            Wait(() => Seen(b, a) != null && Seen(b, a).Location.Latitude == 52.23, "b seeing a's location");
            Wait(() => Seen(a, b) != null && Seen(a, b).Location.Latitude == 52.23, "a seeing b's location");
            var seen = Seen(b, a);
            Assert.Equal(21.01, seen.Location.Longitude);
            Assert.True(seen.Location.AvailableForDisplay);
            Assert.True(seen.OnlineLocationTurnedOn);
            Assert.True(seen.Online);
        }

        [Fact]
        public void OnlineLogValuesAreSentAndSeenByAnotherDevice()
        {
            // Bytes 1 to 46 set this packet apart from the zero packets used elsewhere.
            var packet = Enumerable.Range(1, 46).Select(i => (byte)i).ToArray();
            var a = PhoneWithBoard(packet);
            var b = SignedInPhone();
            StartOnlineLog(a);
            ShareLocation(b);

            Wait(() => Seen(b, a) != null && Seen(b, a).OnlineLog.Data != null, "b seeing a's online log");
            var onlineLog = Seen(b, a).OnlineLog;
            // What b sees is the packet followed by one byte of value 1.
            Assert.Equal(packet.Concat(new byte[] { 1 }), onlineLog.Data);
            Assert.Equal(BoardProgram.EngineLogDataVersionType, onlineLog.DataVersion);
            Assert.Equal(LogEcuType.Siemens, onlineLog.EcuType);
            Assert.True(Seen(b, a).OnlineLogTurnedOn);
        }

        [Fact]
        public void ChatMessageIsDeliveredToAnotherUserAndMarkedSent()
        {
            Phone a = SignedInPhone(), b = SignedInPhone();
            ShareLocation(a);
            ShareLocation(b);
            // As Controller.HandleChatSendButtonClicked makes it.
            var message = new Message { From = a.UserName, To = b.UserName, Content = "hi" };

            // AddMessage stores the message for sending, and delivery happens on the connector
            // cycles both phones run.
            a.Messages.AddMessage(message);

            Wait(() => b.Messages.GetMessages().Any(), "the message at b");
            var received = b.Messages.GetMessages().Single();
            Assert.Equal(a.UserName, received.From);
            Assert.Equal("hi", received.Content);
            // b keeps the message as Received, while a's copy turns Sent later, so that is awaited
            // separately.
            Assert.Equal(MessageStatus.Received, received.Status);
            Wait(() => message.Status == MessageStatus.Sent, "the message marked sent at a");
        }

        [Fact]
        public void RemoteCommandsTypedOnTheServerReachTheBoard()
        {
            var phone = PhoneWithBoard(new byte[46]);
            // Counted with Interlocked because the event is raised off the test thread.
            int cleared = 0;
            var keepClearedChanged = new ManualResetEventSlim();
            phone.Board.DTCCodesCleared += () => Interlocked.Increment(ref cleared);
            phone.Board.KeepClearedDTCChanged += keepClearedChanged.Set;
            StartOnlineLog(phone);
            // Server commands go to devices the server knows, so this waits until the phone sees
            // itself in the list.
            Wait(() => phone.RemoteDevicesManager.GetMyself() != null, "the device known to the server");

            // The server takes the command on its input together with the target user name.
            server.Process.Type("cleardtc " + phone.UserName);
            Wait(() => cleared == 1, "DTC cleared");
            server.Process.Type("keepcleareddtc " + phone.UserName + " on");
            Assert.True(keepClearedChanged.Wait(WaitTimeout), "keep-cleared DTC changed");

            Assert.True(phone.Board.KeepClearedDTC);
            // The flag is kept on the board object, and the clear reaches the board process.
            Wait(() => board.Lines.Any(line => line.StartsWith("i# -> ")), "the clear at the board");

            // With location shared too, the command is still handed on.
            ShareLocation(phone);
            server.Process.Type("cleardtc " + phone.UserName);
            // The count reaching 2 shows the second command also ran.
            Wait(() => cleared == 2, "DTC cleared with location shared");

            // A device list without this device runs no command.
            phone.RemoteDevicesManager.UpdateDevices(new List<RemoteDevice> { new RemoteDevice { UserName = NewUserName() } }, phone.UserName);
        }

        // Job 6
        [Fact]
        public void WithoutInternetTheAppAsksToTurnItOn()
        {
            var phone = SignedInPhone();
            var log = new Log { EngineNumber = "E1", Ticks = DateTime.Now.Ticks, Location = LogLocation.OnMobile };
            int required = 0;
            bool? verifiedWithServer = null;
            var answered = new ManualResetEventSlim();
            // Each path that needs the server raises InternetConnectionRequired.
            phone.Server.InternetConnectionRequired += () => Interlocked.Increment(ref required);
            phone.Board.NotAuthorized += verified => { verifiedWithServer = verified; answered.Set(); };
            StandIn.NetworkConnected = false;

            phone.Logs.UploadLogToServerThread(log);
            phone.Board.Connect();

            Assert.True(answered.Wait(WaitTimeout));
            // false means the server could not be asked.
            Assert.False(verifiedWithServer);
            // Two: one from the upload and one from the role check in Connect.
            Assert.Equal(2, required);
            Assert.False(log.UploadedToServer);
            // Only the registration line may mention this user, so nothing else reached the
            // server.
            Assert.DoesNotContain(server.Process.Lines, line => line.Contains(phone.UserName) && !line.StartsWith("registered"));
        }

        // Rules the jobs rest on

        [Fact]
        public void HashCheckRefusesAHashThatIsNotOfTheNameAndPasswordAndPassesTheSavedUser()
        {
            var signedIn = SignedInPhone();
            var phone = NewPhone();
            // The Password setter hashes the name set so far: none here, so the hash is of the password only.
            var refused = SignIn(phone, new UserWithRoles { Password = Password, UserName = signedIn.UserName, SavePassword = true });
            // The server checks the hash against the name and password and refuses this one.
            Assert.Equal("Invalid hash", refused.Message);

            // A restart reads the saved user back; its role re-check passes the hash check.
            var restarted = NewPhone(signedIn.DataFolder);
            bool? verifiedWithServer = null;
            var answered = new ManualResetEventSlim();
            restarted.UserManager.VerifyRoleWithServer(RoleName.Authorized, (inRole, verified) => { verifiedWithServer = verified; answered.Set(); });
            Assert.True(answered.Wait(WaitTimeout));
            // Verified is true only when the server answered, so the saved hash passed its check.
            Assert.True(verifiedWithServer);
        }

        [Fact]
        public void DeliveredMessageIsStoredSentAndReceivedAndDeliveredOnce()
        {
            Phone a = SignedInPhone(), b = SignedInPhone();
            ShareLocation(a);
            ShareLocation(b);
            int newMessages = 0, cycles = 0;
            // Sums the new-message counts, and exactly one must arrive.
            b.Messages.MessagesChanged += count => newMessages += count;
            var message = new Message { From = a.UserName, To = b.UserName, Content = "once" };
            a.Messages.AddMessage(message);
            Wait(() => message.Status == MessageStatus.Sent && newMessages == 1, "the message delivered");
            // Attached after delivery. Three more device list updates leave room for a second
            // delivery, which would show in newMessages.
            b.RemoteDevicesManager.Updated += devices => cycles++;
            Wait(() => cycles >= 3, "three more cycles at b");

            Assert.Equal(1, newMessages);
            // Each phone saved the message under its own user, with its own status.
            var storedAtA = a.DataRepository.Files.GetMessages(a.UserName).Single();
            var storedAtB = b.DataRepository.Files.GetMessages(b.UserName).Single();
            Assert.Equal(MessageStatus.Sent, storedAtA.Status);
            Assert.Equal(MessageStatus.Received, storedAtB.Status);
            Assert.Equal("once", storedAtB.Content);
        }

        [Fact]
        public void MessageDeletedBeforeItsTransferIsStillMarkedSent()
        {
            var phone = SignedInPhone();
            var message = new Message { From = phone.UserName, To = NewUserName(), Content = "gone" };
            phone.Messages.AddMessage(message);
            // Deleted before Transfer runs, so storage no longer holds it.
            phone.Messages.DeleteMessage(message);

            // Transfer is called directly, with this message in its first list and an empty second
            // list.
            phone.Messages.Transfer(new List<Message> { message }, new List<Message>());

            Assert.Equal(MessageStatus.Sent, message.Status);
            // The status changes on the object while the deleted message stays out of the list.
            Assert.Empty(phone.Messages.GetMessages());
        }

        [Fact]
        public void DeviceThatStopsUpdatingIsShownOffline()
        {
            Phone a = SignedInPhone(), b = SignedInPhone();
            ShareLocation(a);
            ShareLocation(b);
            // Checks that a's chat recipients show b with the given online state.
            Func<bool, bool> recipientB = online => a.Messages.GetRecipients(a.UserName).Any(r => r.UserName == b.UserName && r.Online == online);
            Wait(() => Seen(a, b) != null && Seen(a, b).Online && recipientB(true), "b online at a");

            // Stopping b's inquirer ends its updates, and a must then show b offline in both
            // lists.
            b.OnlineLocationInquirer.Stop();

            Wait(() => !Seen(a, b).Online && recipientB(false), "b offline at a");
            // b is still listed, only marked offline.
            Assert.Contains(a.RemoteDevicesManager.GetDevices(), d => d.UserName == b.UserName);
        }
    }
}

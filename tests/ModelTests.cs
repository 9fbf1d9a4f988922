/*
 * Model tests that save users, configuration and log headers through one data repository and read
 * them back through a new one, as a restart would. Each test gets a fresh data folder, set in the
 * constructor, so saved data never leaks from one test into another. They also check the rules
 * underneath: the default units and how they toggle, password storage only on request,
 * ProgramNumber ordering and text, and the password encryption round trip.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using CyraNor;
using Xunit;
using static LanraRio.Tests.TestHelpers;

namespace LanraRio.Tests
{
    /// <summary>
    /// The model layer's jobs through its own objects, built as Controller.CreateModelObjects builds them,
    /// each test in a data folder of its own (StandIn.DataFolder is process-wide, hence the collection).
    /// </summary>
    [Collection("Android")]
    public class ModelTests
    {
        public ModelTests()
        {
            // StandIn.DataFolder is shared by the whole process, so every test must set its own
            // folder before it creates any repository.
            StandIn.DataFolder = NewFolder();
        }

        /// <summary>
        /// The user is saved through a second repository, separate from the one held by the
        /// returned UserManager, so the data must reach storage and is not kept only in memory.
        /// </summary>
        static UserManager SaveUser(string userName, string password, bool savePassword)
        {
            var userManager = new UserManager { DataRepository = NewDataRepository(new Activity()) };
            userManager.User.UserName = userName;
            userManager.User.Password = password;
            userManager.User.SavePassword = savePassword;
            NewDataRepository(new Activity()).SaveUserRolesAndValidityTimes(userManager);
            return userManager;
        }

        [Fact]
        public void SavedUserIsReadBackWithItsPasswordStoredEncrypted()
        {
            var saved = SaveUser("rider@example.com", "secret pass", true);

            // The password is read straight from the shared preferences under the manager's
            // PasswordId; the value must be there and must not show the plain text.
            var storedPassword = new Activity().GetSharedPreferences("LanraRio", 0).GetString(saved.PasswordId, "");
            Assert.NotEqual("", storedPassword);
            Assert.DoesNotContain("secret", storedPassword);

            var readBack = new UserManager { DataRepository = NewDataRepository(new Activity()) };
            Assert.Equal("rider@example.com", readBack.User.UserName);
            Assert.Equal("secret pass", readBack.User.Password);
            Assert.True(readBack.User.SavePassword);
            // A saved password is enough for the read-back user to count as signed in.
            Assert.True(readBack.UserSignedIn);
        }

        [Fact]
        public void UnitAndSeparatorChangesAreSavedAndRaiseTheirEvents()
        {
            var configuration = new Configuration { DataRepository = NewDataRepository(new Activity()) };
            var raised = new List<string>();
            configuration.Changed += () => raised.Add("Changed");
            configuration.AfrUnitChanged += () => raised.Add("Afr");
            configuration.PressureUnitChanged += () => raised.Add("Pressure");
            configuration.TemperatureUnitChanged += () => raised.Add("Temperature");
            configuration.DecimalSeparatorChanged += () => raised.Add("Separator");

            configuration.ChangeAfrUnitType();
            configuration.ChangePressureUnitType();
            configuration.ChangeTemperatureUnitType();
            configuration.ChangeDecimalSeparatorType();

            // Each change raises the general Changed event first, then the event for that setting,
            // in the order the changes were made.
            Assert.Equal(new[] { "Changed", "Afr", "Changed", "Pressure", "Changed", "Temperature", "Changed", "Separator" }, raised);
            var readBack = new Configuration { DataRepository = NewDataRepository(new Activity()) };
            Assert.Equal(AfrUnitType.AFR, readBack.AfrUnitType);
            Assert.Equal(PressureUnitType.psi, readBack.PressureUnitType);
            Assert.Equal(TemperatureUnitType.F, readBack.TemperatureUnitType);
            Assert.Equal(DecimalSeparatorType.Comma, readBack.DecimalSeparatorType);
        }

        [Fact]
        public void LogHeaderSavedOnThePhoneIsListedAgain()
        {
            var log = new Log
            {
                Vin = "1HD1KB4197Y123456",
                EngineNumber = "E1",
                SerialNumber = "S1",
                Ticks = new DateTime(2014, 5, 1, 10, 0, 0).Ticks,
                ValuePacketsCount = 600,
                SpeedType = LogSpeedType.Normal,
                EcuType = LogEcuType.Bosch,
                Type = LogType.Engine,
                DataVersionType = BoardProgram.EngineLogDataVersionType,
                Notes = "Dyno run" + Environment.NewLine + "second pull",
            };
            NewDataRepository(new Activity()).Files.SaveLogHeader(log);

            var logs = new LogsCollection { DataRepository = NewDataRepository(new Activity()) };

            var listed = Assert.Single(logs.GetLogs());
            Assert.Equal(log.Id, listed.Id);
            Assert.Equal(log.Vin, listed.Vin);
            Assert.Equal(log.CreationDate, listed.CreationDate);
            Assert.Equal(600, listed.ValuePacketsCount);
            Assert.Equal(LogEcuType.Bosch, listed.EcuType);
            // BoardProgram.EngineLogDataVersionType is expected to read back as format 9.
            Assert.Equal(LogDataVersionType.StatusBytesFormat_9, listed.DataVersionType);
            Assert.Equal(log.Notes, listed.Notes);
            // A header read from phone storage lists its log as on the mobile and not yet uploaded
            // to the server.
            Assert.Equal(LogLocation.OnMobile, listed.Location);
            Assert.False(listed.UploadedToServer);
        }

        // Rules the jobs rest on

        [Fact]
        public void PasswordIsNotKeptWhenTheUserDoesNotSaveIt()
        {
            SaveUser("rider@example.com", "secret pass", false);

            var readBack = new UserManager { DataRepository = NewDataRepository(new Activity()) };
            Assert.Equal("rider@example.com", readBack.User.UserName);
            // Without SavePassword, the user name is kept but the password reads back empty, so
            // the user is not signed in.
            Assert.Equal("", readBack.User.Password);
            Assert.False(readBack.User.SavePassword);
            Assert.False(readBack.UserSignedIn);
        }

        [Fact]
        public void ConfigurationStartsMetricWithDotAndEachUnitTogglesBack()
        {
            var configuration = new Configuration { DataRepository = NewDataRepository(new Activity()) };
            Assert.Equal(AfrUnitType.Lambda, configuration.AfrUnitType);
            Assert.Equal(PressureUnitType.kPa, configuration.PressureUnitType);
            Assert.Equal(TemperatureUnitType.C, configuration.TemperatureUnitType);
            Assert.Equal(DecimalSeparatorType.Dot, configuration.DecimalSeparatorType);

            // Each toggle is saved at once, so after two toggles the stored value is back at its
            // default.
            configuration.ChangePressureUnitType();
            configuration.ChangePressureUnitType();
            configuration.ChangeDecimalSeparatorType();
            configuration.ChangeDecimalSeparatorType();

            var readBack = new Configuration { DataRepository = NewDataRepository(new Activity()) };
            Assert.Equal(PressureUnitType.kPa, readBack.PressureUnitType);
            Assert.Equal(DecimalSeparatorType.Dot, readBack.DecimalSeparatorType);
        }

        [Theory]
        [InlineData(0, 83, 0, 84, true)]
        [InlineData(0, 84, 0, 84, false)]
        [InlineData(0, 85, 0, 84, false)]
        [InlineData(0, 200, 1, 0, true)]
        [InlineData(1, 0, 0, 84, false)]
        public void ProgramNumberComparesMajorThenMinor(int major, int minor, int otherMajor, int otherMinor, bool isLess)
        {
            // The major number decides first: 0.200 is less than 1.0, while 0.83 is less than 0.84
            // only because the major numbers are equal. Equal numbers are not less.
            Assert.Equal(isLess, new ProgramNumber(major, minor).IsLessThan(new ProgramNumber(otherMajor, otherMinor)));
        }

        [Theory]
        [InlineData(0, 84, "0.84")]
        [InlineData(1, 5, "1.05")]
        public void ProgramNumberReadsAsTheUserSeesIt(int major, int minor, string text)
        {
            // The minor number always has two digits, so 1.5 reads as "1.05".
            Assert.Equal(text, new ProgramNumber(major, minor).ToString());
        }

        [Fact]
        public void SavedPasswordEncryptionRoundTrips()
        {
            var encrypted = AesAlgorithm.EncryptStringToBase64String("zażółć 123");

            // Changing one character of the input must change the encrypted text, and the round
            // trip must keep non-ASCII letters.
            Assert.NotEqual(AesAlgorithm.EncryptStringToBase64String("zażółć 124"), encrypted);
            Assert.Equal("zażółć 123", AesAlgorithm.DecryptStringFromBase64String(encrypted));
            // Input that is not valid Base64 throws a FormatException instead of returning text.
            Assert.Throws<FormatException>(() => AesAlgorithm.DecryptStringFromBase64String("not base64!"));
        }
    }
}

/*
 * Unit tests that feed a fixed engine-status answer through the status converter and check the
 * decoded values, their unit conversion, text formatting, alarms and colour bands. They also cover
 * chat messages passed between users by the server-side managers, axis section lookup, and copying
 * a configuration. Decode builds a converter for one ECU type, data format and speed, gives the
 * same configuration to the converter and its value collection, then converts one line. The Metric
 * and US helpers build the two unit sets that most assertions compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyraNor;
using Xunit;

namespace LanraRio.Tests
{
    public class CyraNorTests
    {
        // An S# answer of format 9 from a Siemens ECU (notes/protocols.md B.5): 46 value bytes
        // and the IsConnectedWithEcu byte.
        private static byte[] EngineStatusAnswer()
        {
            // Bytes left unset stay zero, so every value not listed below decodes from zero.
            byte[] answer = new byte[47];
            answer[0] = 160;                    // EcuPower 160 / 12.8 = 12.5 V
            answer[1] = 150;                    // TempEngine 150 - 60 = 90 C
            answer[2] = 100;                    // TempExhaust 40 C
            answer[3] = 85;                     // TempIntake 25 C
            answer[5] = 4;                      // Pressure 4 * 25.6 = 102.4 kPa
            // Two bytes, low byte first: 0x0B * 256 + 0xB8 = 2816 + 184 = 3000.
            answer[6] = 0xB8; answer[7] = 0x0B; // Rpm 3000
            answer[9] = 50;                     // Throttle 50 * 0.672 = 33.6 %
            // The two bytes read as hexadecimal digits 01 and 23, which with the P prefix give the
            // code P0123.
            answer[10] = 0x01; answer[11] = 0x23; // DtcCode P0123
            answer[12] = 243;                   // Afr (243 * 0.023478 + 9) / 14.7 = 1.00
            answer[46] = 1;
            return answer;
        }

        /// <summary>
        /// Both the converter and its StatusValues collection get the configuration, and
        /// InitializeConversion loads the answer before ConvertSingleLine decodes it.
        /// ConvertSingleLine must report success, otherwise the test fails here and no values are
        /// returned.
        /// </summary>
        private static StatusValuesCollection Decode(UserConfiguration configuration)
        {
            var converter = new StatusValuesConverter
            {
                EcuType = LogEcuType.Siemens,
                DataVersionType = LogDataVersionType.StatusBytesFormat_9,
                Speed = LogSpeedType.Normal,
                UserConfiguration = configuration
            };
            converter.StatusValues.SetUserConfiguration(configuration);
            converter.InitializeConversion(EngineStatusAnswer());
            Assert.True(converter.ConvertSingleLine());
            return converter.StatusValues;
        }

        /// <summary>
        /// Puts the four unit and separator choices into one UserConfiguration so that each test
        /// states only what it varies.
        /// </summary>
        private static UserConfiguration Configuration(AfrUnitType afr, PressureUnitType pressure, TemperatureUnitType temperature, DecimalSeparatorType separator)
        {
            return new UserConfiguration { AfrUnitType = afr, PressureUnitType = pressure, TemperatureUnitType = temperature, DecimalSeparatorType = separator };
        }

        private static UserConfiguration Metric(DecimalSeparatorType separator)
        {
            return Configuration(AfrUnitType.Lambda, PressureUnitType.kPa, TemperatureUnitType.C, separator);
        }

        private static UserConfiguration US()
        {
            return Configuration(AfrUnitType.AFR, PressureUnitType.psi, TemperatureUnitType.F, DecimalSeparatorType.Dot);
        }

        [Fact]
        public void EngineStatusPacketOfFormat9IsDecodedIntoValues()
        {
            // BaseValue is the metric value before any unit or separator is applied, so a Metric
            // configuration is enough here.
            StatusValuesCollection values = Decode(Metric(DecimalSeparatorType.Dot));

            Assert.Equal(12.5f, values[StatusValueType.EcuPower].BaseValue, 3);
            Assert.Equal(90f, values[StatusValueType.TempEngine].BaseValue);
            Assert.Equal(40f, values[StatusValueType.TempExhaust].BaseValue);
            Assert.Equal(25f, values[StatusValueType.TempIntake].BaseValue);
            Assert.Equal(102.4f, values[StatusValueType.Pressure].BaseValue, 3);
            Assert.Equal(3000f, values[StatusValueType.Rpm].BaseValue);
            Assert.Equal(33.6f, values[StatusValueType.Throttle].BaseValue, 3);
            Assert.Equal("P0123", values[StatusValueType.DtcCode].TextValue);
            Assert.Equal(1.0f, values[StatusValueType.Afr].BaseValue, 2);
            // No timestamp is set in the answer, so the test expects zero.
            Assert.Equal(0f, values[StatusValueType.Timestamp].BaseValue);
        }

        [Fact]
        public void DecodedValuesAreShownInMetricAndUSUnits()
        {
            StatusValuesCollection metric = Decode(Metric(DecimalSeparatorType.Dot));
            StatusValuesCollection us = Decode(US());

            // Temperature keeps one decimal and a degree sign for its unit; 90 °C becomes 90 * 9 /
            // 5 + 32 = 194 °F in the US configuration.
            Assert.Equal("90.0 \u2103", metric[StatusValueType.TempEngine].ValueFormattedWithUnit);
            Assert.Equal("194.0 \u2109", us[StatusValueType.TempEngine].ValueFormattedWithUnit);
            Assert.Equal("102.4 kPa", metric[StatusValueType.Pressure].ValueFormattedWithUnit);
            Assert.Equal("0.4 psi", us[StatusValueType.Pressure].ValueFormattedWithUnit);
            // The AFR bank changes its label along with its value: a lambda of 1.00 in metric is
            // 1.00 * 14.7 = 14.7 as an air-fuel ratio.
            Assert.Equal("Lambda", metric[StatusValueType.Afr].Label);
            Assert.Equal("1.00", metric[StatusValueType.Afr].ValueFormattedWithUnit);
            Assert.Equal("AFR", us[StatusValueType.Afr].Label);
            Assert.Equal("14.7", us[StatusValueType.Afr].ValueFormattedWithUnit);
            Assert.Equal("3000 rpm", us[StatusValueType.Rpm].ValueFormattedWithUnit);
        }

        [Fact]
        public void ChatMessageIsSerializedAndReadBack()
        {
            var message = new Message { From = "alice", To = "bob", Content = "first line" + Environment.NewLine + "second line" };

            // The content spans two lines, so the round trip also checks that a line break inside
            // the content survives serialization.
            Message readBack = Message.Deserialize(message.Serialize());

            Assert.Equal("alice", readBack.From);
            Assert.Equal("bob", readBack.To);
            // A new message starts in the ToSend status, and the test expects that status to
            // survive the round trip.
            Assert.Equal(MessageStatus.ToSend, readBack.Status);
            Assert.Equal(message.Content, readBack.Content);
            Assert.Equal(message.Id, readBack.Id);
        }

        [Fact]
        public void DeviceUpdateOnTheServerMovesAMessageFromOneUserToAnother()
        {
            var devicesManager = new RemoteDevicesManager { MessagesManager = new ServerMessagesManager() };
            var message = new Message { From = "alice", To = "bob", Content = "hello" };

            // Order matters: the sender's update hands its message to the server first, so the
            // recipient's later update can collect it.
            List<RemoteDevice> forAlice = devicesManager.UpdateDeviceStatusAndGetDevices(new RemoteDevice { UserName = "alice", Messages = new List<Message> { message } });
            List<RemoteDevice> forBob = devicesManager.UpdateDeviceStatusAndGetDevices(new RemoteDevice { UserName = "bob", Messages = new List<Message>() });

            // The list returned to the sender no longer holds the sent message.
            Assert.Empty(forAlice.Single(d => d.UserName == "alice").Messages);
            RemoteDevice bob = forBob.Single(d => d.UserName == "bob");
            Message received = Assert.Single(bob.Messages);
            Assert.Equal("hello", received.Content);
            Assert.Equal(MessageStatus.Received, received.Status);
            // The sender's earlier update is expected to leave it marked online in the list the
            // recipient gets back.
            Assert.True(forBob.Single(d => d.UserName == "alice").Online);
        }

        [Fact]
        public void ServerHandsAWaitingMessageOverOnceWhateverTheCaseOfTheUserName()
        {
            var messagesManager = new ServerMessagesManager();
            // The message is addressed with a capital letter; the later lookups use lower case and
            // still find it.
            messagesManager.Transfer("alice", new List<Message> { new Message { From = "alice", To = "Bob", Content = "hello" } });

            // A user with nothing waiting gets an empty list, even when it sends null instead of a
            // list.
            Assert.Empty(messagesManager.Transfer("carol", null));
            Assert.Single(messagesManager.Transfer("bob", new List<Message>()));
            // A second fetch by the same user returns nothing, so each waiting message is handed
            // over only once.
            Assert.Empty(messagesManager.Transfer("bob", new List<Message>()));
        }

        [Fact]
        public void TableSectionsSpanTheAxisRangeFromItsMinimum()
        {
            // The axis is built from one Pressure value, and SetValue is then given a second
            // Pressure value from another collection.
            var axis = new DataTableAxis { SectionsCount = 30, StatusValue = new StatusValuesCollection()[StatusValueType.Pressure] };
            StatusValue pressure = new StatusValuesCollection()[StatusValueType.Pressure];

            // A value below the axis range is expected in the first of the 30 sections (index 0)
            // and a value far above it in the last (index 29).
            pressure.BaseValue = -3.5f;
            axis.SetValue(pressure);
            Assert.Equal(0, axis.SectionIndex);
            pressure.BaseValue = 252f;
            axis.SetValue(pressure);
            Assert.Equal(29, axis.SectionIndex);
        }

        [Fact]
        public void CopiedConfigurationKeepsItsOwnLambdaCalibration()
        {
            var configuration = new UserConfiguration();

            // Changing the copy's calibration must leave the source at the default that a new
            // LambdaCalibration has.
            configuration.GetCopy().LambdaCalibration.A = 1f;

            Assert.Equal(new LambdaCalibration().A, configuration.LambdaCalibration.A);
        }

        [Fact]
        public void AlarmIsActiveAtAndAboveItsThresholdAndReportsOnlyChanges()
        {
            StatusValue egt = new StatusValuesCollection()[StatusValueType.Egt];
            egt.AlarmBaseValue = 900f;
            var changes = new List<StatusValueType>();
            // Every change of AlarmActive calls the handler with the value's type, so the list
            // records how often the state flipped.
            egt.AlarmActiveChanged += changes.Add;

            // The threshold is inclusive: 899 is below 900 and inactive, 900 activates, 1000 stays
            // active without a new event, and 100 deactivates. That gives exactly two events.
            egt.BaseValue = 899f;
            Assert.False(egt.AlarmActive);
            egt.BaseValue = 900f;
            Assert.True(egt.AlarmActive);
            egt.BaseValue = 1000f;
            Assert.True(egt.AlarmActive);
            egt.BaseValue = 100f;
            Assert.False(egt.AlarmActive);

            Assert.Equal(new List<StatusValueType> { StatusValueType.Egt, StatusValueType.Egt }, changes);
        }

        [Fact]
        public void AlarmSetInUSUnitsIsComparedInMetric()
        {
            var values = new StatusValuesCollection();
            values.SetUserConfiguration(US());
            StatusValue temperature = values[StatusValueType.TempEngine];

            // The alarm is entered in the shown unit, Fahrenheit: (212 - 32) * 5 / 9 = 100 °C is
            // stored as AlarmBaseValue and compared with the Celsius BaseValue.
            temperature.AlarmValue = 212f;
            temperature.BaseValue = 99f;
            Assert.Equal(100f, temperature.AlarmBaseValue, 3);
            Assert.False(temperature.AlarmActive);
            temperature.BaseValue = 100f;
            Assert.True(temperature.AlarmActive);
            // The formatted alarm is shown again in Fahrenheit, with one decimal.
            Assert.Equal("212.0", temperature.AlarmValueFormatted);
        }

        [Theory]
        [InlineData(DecimalSeparatorType.Comma, "Comma", "12,5 V", "1,00")]
        [InlineData(DecimalSeparatorType.Dot, "Dot", "12.5 V", "1.00")]
        public void DecimalSeparatorIsAppliedToShownValues(DecimalSeparatorType separator, string name, string ecuPower, string lambda)
        {
            UserConfiguration configuration = Metric(separator);
            StatusValuesCollection values = Decode(configuration);

            // The separator type is exposed through the configuration's DecimalSeparator, whose
            // Name must match the enum member's name.
            Assert.Equal(name, configuration.DecimalSeparator.Name);
            Assert.Equal(ecuPower, values[StatusValueType.EcuPower].ValueFormattedWithUnit);
            Assert.Equal(lambda, values[StatusValueType.Afr].ValueFormatted);
        }

        /// <summary>
        /// Expected colours by battery voltage: 10 V and 16 V are red, 12 V is yellow, and 12.5 V
        /// to 14.8 V are yellow-green. A value of another type, here engine temperature, stays
        /// white.
        /// </summary>
        [Theory]
        [InlineData(StatusValueType.EcuPower, 10.0f, 255, 0, 0)]
        [InlineData(StatusValueType.EcuPower, 12.0f, 255, 255, 0)]
        [InlineData(StatusValueType.EcuPower, 12.5f, 173, 255, 47)]
        [InlineData(StatusValueType.EcuPower, 14.8f, 173, 255, 47)]
        [InlineData(StatusValueType.EcuPower, 16.0f, 255, 0, 0)]
        [InlineData(StatusValueType.TempEngine, 10.0f, 255, 255, 255)]
        public void EcuPowerColorFollowsBatteryVoltageBands(StatusValueType type, float baseValue, int r, int g, int b)
        {
            StatusValue value = new StatusValuesCollection()[type];
            value.BaseValue = baseValue;

            ValueColor color = value.Color;

            Assert.Equal(new[] { r, g, b }, new[] { color.R, color.G, color.B });
        }
    }
}

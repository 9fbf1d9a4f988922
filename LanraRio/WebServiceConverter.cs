/*
 * Maps values between the app's own types and the SOAP proxy types, with one static Convert
 * overload per pair, picked by the argument's static type. Each overload builds a new object and
 * copies fields one by one, while nested dates, locations, logs, states, commands and messages go
 * through their own overloads. Log enums leave as Int32 keys, and OnlineLog numbers come back as
 * CyraNor enums. Only a device's Messages member is null-checked; every other argument and nested
 * member has to be non-null or the member access throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanraRio.LanraRioServerService;

using CyraNor;

namespace LanraRio
{
    public class WebServiceConverter
    {
		/// <summary>
		/// Copies the four configuration fields that Server sends next to the user in ValidateUser2
		/// and RegisterNewAccount2.
		/// </summary>
		public static LanraRioServerService.UserConfiguration Convert(LanraRio.Configuration configuration)
		{
			return new LanraRioServerService.UserConfiguration
			{
                UserName = configuration.UserName,
                ChatNotificationsTurnedOn = configuration.ChatNotificationsTurnedOn,
                LastCloudMessagingId = configuration.LastCloudMessagingId,
                LastMobileTypeKey = configuration.LastMobileTypeKey
			};
		}

		/// <summary>
		/// All seven fields go out as they are, password included, so the request carries exactly
		/// what the caller holds.
		/// </summary>
		public static LanraRioServerService.UserWithRoles Convert(CyraNor.UserWithRoles userWithRoles)
        {
            return new LanraRioServerService.UserWithRoles
            {
                UserName = userWithRoles.UserName,
                Password = userWithRoles.Password,
                SavePassword = userWithRoles.SavePassword,
                Hash = userWithRoles.Hash,
                Error = userWithRoles.Error,
                Message = userWithRoles.Message,
                Roles = userWithRoles.Roles
            };
        }

		/// <summary>
		/// Mirrors the outgoing mapping field for field, so a round trip keeps every mapped value.
		/// </summary>
		public static CyraNor.UserWithRoles Convert(LanraRioServerService.UserWithRoles userWithRoles)
		{
			return new CyraNor.UserWithRoles
			{
                UserName = userWithRoles.UserName,
                Password = userWithRoles.Password,
                SavePassword = userWithRoles.SavePassword,
				Hash = userWithRoles.Hash,
                Error = userWithRoles.Error,
                Message = userWithRoles.Message,
                Roles = userWithRoles.Roles
			};
		}

        /// <summary>
        /// Each enum is cast to its underlying number: a member whose value is 2 is sent as key 2,
        /// so renumbering one of these enums changes what the server receives.
        /// </summary>
        public static LanraRioServerService.Log Convert(Log log)
        {
            return new LanraRioServerService.Log
            {
                CreationDate = log.CreationDate,
                DataVersionTypeKey = (Int32)log.DataVersionType,
                EcuTypeKey = (Int32)log.EcuType,
                EngineNumber = log.EngineNumber,
                SerialNumber = log.SerialNumber,
                SpeedTypeKey = (Int32)log.SpeedType,
                TypeKey = (Int32)log.Type,
                ValuesData = log.ValuesData,
                Vin = log.Vin,
                Notes = log.Notes
            };
        }

        /// <summary>
        /// Order is kept and an empty list gives an empty list; a null list throws when ForEach is
        /// called on it.
        /// </summary>
        public static List<CyraNor.RemoteDevice> Convert(List<LanraRioServerService.RemoteDevice> remoteDevicesList)
        {
            List<CyraNor.RemoteDevice> convertedRemoteDevicesList = new List<CyraNor.RemoteDevice>();
            remoteDevicesList.ForEach(device =>
            {
                convertedRemoteDevicesList.Add(Convert(device));
            });
            return convertedRemoteDevicesList;
        }

        public static CyraNor.RemoteDevice Convert(LanraRioServerService.RemoteDevice remoteDevice)
        {
            var remote = new CyraNor.RemoteDevice();
            remote.UserName = remoteDevice.UserName;
            // The date, location, online log, state and both commands are converted without null
            // checks, so each must be present in what the server sends.
            remote.LastUpdateDateUTC = Convert(remoteDevice.LastUpdateDateUTC);
            remote.Online = remoteDevice.Online;
            remote.OnlineLocationTurnedOn = remoteDevice.OnlineLocationTurnedOn;
            remote.OnlineLogTurnedOn = remoteDevice.OnlineLogTurnedOn;
            remote.Location = Convert(remoteDevice.Location);
            remote.OnlineLog = Convert(remoteDevice.OnlineLog);
            remote.State = Convert(remoteDevice.State);
            remote.ChangeKeepClearedDTCCommand = Convert(remoteDevice.ChangeKeepClearedDTCCommand);
            remote.ClearDTCCommand = Convert(remoteDevice.ClearDTCCommand);
            // When the server sends no messages, remote.Messages keeps whatever the CyraNor
            // constructor gave it.
            if (remoteDevice.Messages != null)
            {
                remote.Messages = Convert(remoteDevice.Messages.ToList());
            }
            return remote;
        }

        public static CyraNor.Location Convert(LanraRioServerService.Location location)
        {
            return new CyraNor.Location
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                LastUpdateDateUTC = Convert(location.LastUpdateDateUTC)
            };
        }

        public static LanraRioServerService.Location Convert(CyraNor.Location location)
        {
            return new LanraRioServerService.Location
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                LastUpdateDateUTC = Convert(location.LastUpdateDateUTC)
            };
        }

        /// <summary>
        /// Enum casts do not check their value, so a number with no matching CyraNor member still
        /// converts and yields an unnamed enum value.
        /// </summary>
        public static CyraNor.OnlineLog Convert(LanraRioServerService.OnlineLog onlineLog)
        {
            return new CyraNor.OnlineLog
            {
                EcuType = (CyraNor.LogEcuType)onlineLog.EcuType,
                DataVersion = (CyraNor.LogDataVersionType)onlineLog.DataVersion,
                Data = onlineLog.Data
            };
        }

        /// <summary>
        /// Only the KeepClearedDTCOn flag crosses over.
        /// </summary>
        public static CyraNor.DeviceState Convert(LanraRioServerService.DeviceState deviceState)
        {
            return new CyraNor.DeviceState
            {
                KeepClearedDTCOn = deviceState.KeepClearedDTCOn
            };
        }

        /// <summary>
        /// Only the Executing flag crosses over.
        /// </summary>
        public static CyraNor.RemoteCommand Convert(LanraRioServerService.RemoteCommand remoteCommand)
        {
            return new CyraNor.RemoteCommand
            {
                Executing = remoteCommand.Executing
            };
        }

        /// <summary>
        /// The date goes through the DateTimeUTC overload; the other four fields are copied
        /// unchanged.
        /// </summary>
        public static CyraNor.Message Convert(LanraRioServerService.Message message)
        {
            return new CyraNor.Message
            {
                Content = message.Content,
                DateTimeUTC = Convert(message.DateTimeUTC),
                From = message.From,
                StatusKey = message.StatusKey,
                To = message.To,
            };
        }

        public static LanraRioServerService.Message Convert(CyraNor.Message message)
        {
            return new LanraRioServerService.Message
            {
                Content = message.Content,
                DateTimeUTC = Convert(message.DateTimeUTC),
                From = message.From,
                StatusKey = message.StatusKey,
                To = message.To,
            };
        }

        /// <summary>
        /// Same pattern as the device list: order kept, empty in gives empty out, null throws.
        /// </summary>
        public static List<CyraNor.Message> Convert(List<LanraRioServerService.Message> messagesList)
        {
            List<CyraNor.Message> convertedMessagesList = new List<CyraNor.Message>();
            messagesList.ForEach(message =>
            {
                convertedMessagesList.Add(Convert(message));
            });
            return convertedMessagesList;
        }

        /// <summary>
        /// Outgoing counterpart, converting each message through the overload that builds proxy
        /// messages.
        /// </summary>
        public static List<LanraRioServerService.Message> Convert(List<CyraNor.Message> messagesList)
        {
            List<LanraRioServerService.Message> convertedMessagesList = new List<LanraRioServerService.Message>();
            messagesList.ForEach(message =>
            {
                convertedMessagesList.Add(Convert(message));
            });
            return convertedMessagesList;
        }

        /// <summary>
        /// The timestamp travels only as its string; nothing parses or normalises it, so it keeps
        /// whatever format the sender produced.
        /// </summary>
        public static CyraNor.DateTimeUTC Convert(LanraRioServerService.DateTimeUTC dateTimeUTC)
        {
            return new CyraNor.DateTimeUTC
            {
                UTCString = dateTimeUTC.UTCString
            };
        }

        public static LanraRioServerService.DateTimeUTC Convert(CyraNor.DateTimeUTC dateTimeUTC)
        {
            return new LanraRioServerService.DateTimeUTC
            {
                UTCString = dateTimeUTC.UTCString
            };
        }
    }
}

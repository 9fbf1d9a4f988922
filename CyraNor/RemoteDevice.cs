using System;
using System.Collections.Generic;
using System.Linq;

namespace CyraNor
{
    //This class design is to optimize the data transfer! Be very careful before doing any change to this class!

    public class RemoteDevice
    {
        /// <summary>
        /// Identifier of the device; the object is serialized and sent between device and user, so
        /// every property here travels in the payload.
        /// </summary>
        public int RemoteDeviceId {get; set; }

        public bool Myself { get; set; }
        public string UserName { get; set; }
        public DateTimeUTC LastUpdateDateUTC { get; set; }
        public bool Online { get; set; }

        public OnlineLog OnlineLog { get; set; }
        public DeviceState State { get; set; }
        public RemoteCommand ChangeKeepClearedDTCCommand { get; set; }
        public RemoteCommand ClearDTCCommand { get; set; }
        public Location Location { get; set; }
        public bool OnlineLocationTurnedOn { get; set; }

        public bool OnlineLogTurnedOn { get; set; }
        public List<Message> Messages { get; set; }

        /// <summary>
        /// Every reference property except Messages gets an instance, so the update and send paths
        /// can dereference State, OnlineLog, Location and both commands without null checks.
        /// </summary>
        public RemoteDevice()
        {
            //just to make sure that the Xml serialization will work
            this.UserName = "";
            this.LastUpdateDateUTC = new DateTimeUTC();

            this.OnlineLog = new OnlineLog();
            this.State = new DeviceState();
            this.Location = new Location();
            this.ChangeKeepClearedDTCCommand = new RemoteCommand();
            this.ClearDTCCommand = new RemoteCommand();
        }

        public void SetOnlineBasedOnLastUpdateDate()
        {
            // A device counts as online only if its last update is under 5 seconds old; the result
            // is a snapshot and does not change until this is called again.
            this.Online = ((this.LastUpdateDateUTC.TimeSpanToNow.TotalSeconds < 5));
        }

        public void SetMyself(string userName)
        {
            // Matching ignores case under the current culture, so the same name in different case
            // still marks this device as the caller's own.
            this.Myself = this.UserName.Equals(userName, StringComparison.CurrentCultureIgnoreCase);
        }

        //old method
        public RemoteDevice UpdateFromRemoteDeviceOld(RemoteDevice updatedRemoteDevice) //updatedRemoteDevice is received from the device when the user clicks refresh
        {
            // Unlike the newer path, this one always merges the online log and never merges
            // location or copies the turned-on flags.
            this.LastUpdateDateUTC.SetUTCDateTimeToNow();
            this.State.Update(updatedRemoteDevice.State);
            this.OnlineLog.Update(updatedRemoteDevice.OnlineLog);

            return this.CreateRemoteDeviceToSend(); 
        }

        //new method - deliver only the data needed by the user
        public RemoteDevice UpdateFromRemoteDevice(RemoteDevice updatedRemoteDevice) //updatedRemoteDevice is received from the device when the user clicks refresh
        {
            // The timestamp is refreshed before building the reply, so the returned copy carries
            // the time of this update.
            this.LastUpdateDateUTC.SetUTCDateTimeToNow();
            this.State.Update(updatedRemoteDevice.State);

            this.OnlineLogTurnedOn = updatedRemoteDevice.OnlineLogTurnedOn;
            // The log is merged only while the device reports logging on; when off, the previously
            // stored log is kept but not overwritten.
            if (this.OnlineLogTurnedOn)
            {
                this.OnlineLog.Update(updatedRemoteDevice.OnlineLog);
            }
            
            this.OnlineLocationTurnedOn = updatedRemoteDevice.OnlineLocationTurnedOn;
            // Location is merged only if tracking is on and the incoming fix is displayable, so a
            // missing fix never replaces the last good one.
            if (this.OnlineLocationTurnedOn && updatedRemoteDevice.Location.AvailableForDisplay)
            {
                this.Location.Update(updatedRemoteDevice.Location);
            }

            return this.CreateRemoteDeviceToSend();
        }

        //new method - create remote device to send (select and send only data needed by the user)
        private RemoteDevice CreateRemoteDeviceToSend()
        {
            // A fresh instance, so only the fields copied below go out; State, OnlineLog and
            // Messages stay at their constructor defaults.
            RemoteDevice toSend = new RemoteDevice();

            toSend.LastUpdateDateUTC = this.LastUpdateDateUTC;
            toSend.UserName = this.UserName;
            toSend.OnlineLocationTurnedOn = this.OnlineLocationTurnedOn;
            
            if (this.OnlineLocationTurnedOn)
            {
                // The Location reference is shared, not copied, so later updates to this device
                // also change the sent object.
                toSend.Location = this.Location;
            }

            // Both commands are reported whether or not location tracking is on.
            lock (this.ClearDTCCommand)
            {
                // Check and reset happen under one lock, so two concurrent callers cannot both
                // see Executing as true.
                if (this.ClearDTCCommand.Executing)
                {
                    toSend.ClearDTCCommand.Executing = true;
                    this.ClearDTCCommand.Executing = false; //reset it !we send only once the value of executing = true (if the user reads this value, he will be ok in the device)
                }
            }          

            lock (this.ChangeKeepClearedDTCCommand)
            {
                if (this.ChangeKeepClearedDTCCommand.Executing)
                {
                    toSend.ChangeKeepClearedDTCCommand.Executing = true;
                    this.ChangeKeepClearedDTCCommand.Executing = false; //reset it !we send only once the value of executing = true (if the user reads this value, he will be ok in the device)
                }
            }          
            
            return toSend;
        }

        /// <summary>
        /// Returns "not set" instead of throwing when Location has been replaced with null.
        /// </summary>
        public string LocationToString
        {
            get
            {
                if (this.Location != null)
                {
                    return Location.ToString();
                }
                else
                {
                    return "not set";
                }
            }
        }

        public string OnlineLogToString
        {
            get
            {
                if (this.OnlineLog != null)
                {
                    return OnlineLog.ToString();
                }
                else
                {
                    return "not set";
                }
            }
        }

        public string LastUpdateDateUTCToString
        {
            get
            {
                // Displayed in local time, while storage stays in UTC.
                return LastUpdateDateUTC.GetLocalDateTime().ToString();
            }
        }
    }
}

/*
 * Keeps the in-memory device list behind a ReaderWriterLockSlim: reads share access, while
 * replacing, clearing or adding devices is exclusive. UpdateDevices replaces the list, passes the
 * user name to each device and raises Updated. UpdateDeviceStatusAndGetDevices records one
 * device's report, routes its messages through the ServerMessagesManager and returns every device
 * with refreshed online flags, so MessagesManager must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CyraNor
{
    public class RemoteDevicesManager
    {
        /// <summary>
        /// Raised from UpdateDevices while the write lock is still held, and handed the internal
        /// list itself rather than a copy.
        /// </summary>
        public event Action<List<RemoteDevice>> Updated;
        private List<RemoteDevice> devices;
        private ReaderWriterLockSlim locker;
        private ServerMessagesManager messagesManager;

        public ServerMessagesManager MessagesManager
        {
            set { messagesManager = value; }
        }
        
        public RemoteDevicesManager()
        {
            devices = new List<RemoteDevice>();
            locker = new ReaderWriterLockSlim();
        }

        public void UpdateDevices(List<RemoteDevice> remoteDevicesList, string userName)
        {
            try
            {
                locker.EnterWriteLock();
                devices.Clear();
                remoteDevicesList.ForEach(remoteDevice =>
                {
                    // SetMyself receives the current user's name; GetMyself later returns the
                    // first stored device whose Myself flag is true.
                    remoteDevice.SetMyself(userName);
                    devices.Add(remoteDevice);
                });
                FireUpdated(devices);
            }
            finally
            {
                locker.ExitWriteLock();
            }
        }

        private void FireUpdated(List<RemoteDevice> remoteDeviceList)
        {
            if (Updated != null)
                Updated(remoteDeviceList);
        }

        public List<RemoteDevice> GetDevices()
        {
            try
            {
                locker.EnterReadLock();
                // Returns a new list holding the same device objects, so callers can enumerate it
                // without holding the lock.
                return new List<RemoteDevice>(devices);
            }
            finally
            {
                locker.ExitReadLock();
            }
        }

        public void SetDevices(List<RemoteDevice> remoteDevicesList)
        {
            try
            {
                locker.EnterWriteLock();
                devices.Clear();
                // Unlike UpdateDevices, this neither calls SetMyself nor raises Updated.
                devices.AddRange(remoteDevicesList);
            }
            finally
            {
                locker.ExitWriteLock();
            }
        }

        public void ClearDevices()
        {
            try
            {
                locker.EnterWriteLock();
                devices.Clear();
            }
            finally
            {
                locker.ExitWriteLock();
            }
        }

        public RemoteDevice GetMyself()
        {
            try
            {
                locker.EnterReadLock();
                return devices.FirstOrDefault(d => d.Myself == true);
            }
            finally
            {
                locker.ExitReadLock();
            }
        }

        public RemoteDevice GetDevice(string userName)
        {
            try
            {
                // The upgradeable read lock lets the lookup run alongside plain readers and then
                // move to the write lock to add a device without releasing in between.
                locker.EnterUpgradeableReadLock();
                // Names match case-insensitively under the current culture, so user1 and USER1 are
                // the same device.
                RemoteDevice device = this.devices.FirstOrDefault(d => d.UserName.Equals(userName, StringComparison.CurrentCultureIgnoreCase));
                if (device != null)
                {
                    return device;
                }
                else
                {
                    //if device does not exists, create one
                    try
                    {
                        locker.EnterWriteLock();
                        device = new RemoteDevice() { UserName = userName };
                        devices.Add(device);
                        return device;
                    }
                    finally
                    {
                        locker.ExitWriteLock();
                    }
                }
            }
            finally
            {
                locker.ExitUpgradeableReadLock();
            }
        }

        public List<RemoteDevice> GetOtherDevices(string userName)
        {
            try
            {
                locker.EnterReadLock();
                return this.devices.Where(d => !d.UserName.Equals(userName, StringComparison.CurrentCultureIgnoreCase)).ToList();
            }
            finally
            {
                locker.ExitReadLock();
            }
        }

        /// <summary>
        /// GetDevice finds or creates the stored entry, Transfer takes the reported messages and
        /// returns those to keep, and UpdateFromRemoteDevice yields a copy that carries them.
        /// </summary>
        public List<RemoteDevice> UpdateDeviceStatusAndGetDevices(RemoteDevice updatedRemoteDevice)
        {
            //find a device
            RemoteDevice remoteDevice = GetDevice(updatedRemoteDevice.UserName);
            
            //update messages
            List<Message> remainingMessages = messagesManager.Transfer(updatedRemoteDevice.UserName, updatedRemoteDevice.Messages);

            //create a copy of updated device, because it will be updated in one time and it is bad idea to enumerate in this list during update
            //because there is foreach loop in the code and anouther thread tries to update list (from its beginning)
            RemoteDevice remoteDeviceCopy = remoteDevice.UpdateFromRemoteDevice(updatedRemoteDevice);

            //save the list of messages from updated device to copied device
            remoteDeviceCopy.Messages = remainingMessages;
                            
            // Excluding the reporter by name means the copy replaces its stored instance: stored
            // a, b, c with a report from b give a, c, then b's copy.
            List<RemoteDevice> otherDevices = GetOtherDevices(updatedRemoteDevice.UserName);
            otherDevices.Add(remoteDeviceCopy);
            // SetOnlineBasedOnLastUpdateDate runs on the stored instances of the other devices,
            // outside the lock.
            otherDevices.ForEach(d => d.SetOnlineBasedOnLastUpdateDate());
            return otherDevices;
        }
    }
}

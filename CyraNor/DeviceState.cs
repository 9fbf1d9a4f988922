/*
 * Holds per-device state, one flag that starts off, and copies it from another instance on Update.
 */
using System;

namespace CyraNor
{
    public class DeviceState
    {
        public Boolean KeepClearedDTCOn { get; set; }

        public DeviceState()
        {
            KeepClearedDTCOn = false;
        }

        public void Update(DeviceState updatedDeviceState)
        {
            KeepClearedDTCOn = updatedDeviceState.KeepClearedDTCOn;
        }
    }
}

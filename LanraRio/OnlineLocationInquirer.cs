/*
 * Turns device location tracking on and off. Turning on checks the user's role, internet access
 * and an enabled location provider, raising Failed with the first one missing; when all pass, it
 * asks Android for updates, marks itself on, raises Changed and starts the server connector. The
 * nested listener stores each fix in one shared Location, which readers copy under the same lock.
 * The connector, internet connection, user manager and configuration are injected through setters
 * and must be set before any start.
 */
using System;
using LanraRio;
using CyraNor;
using Android.Locations;
using Android.OS;
using Location = CyraNor.Location;

namespace LanraRio
{
    public class OnlineLocationInquirer
    {
        private bool turnedOn;
        private string locationProvider;
        private LocationManager locationManager;
        /// <summary>
        /// Created once in the constructor and only updated in place, so it is never null; every
        /// read and write goes through lock(this).
        /// </summary>
        private Location lastLocation;
        private LocationListener locationListener;
        private Criteria locationCriteria;

        private ServerConnector serverConnector;
        private IInternetConnection internetConnection;
        private UserManager userManager;
        private Configuration configuration;

        public event Action Changed;
        public event Action<OnlineLocationInquirerFailureReason> Failed;

        public bool TurnedOn
        {
            get
            {
                return turnedOn;
            }
        }

        /// <summary>
        /// This returns a snapshot taken under the lock, so its latitude and longitude come from
        /// one fix.
        /// </summary>
        public Location GetLastLocation()
        {
            lock (this)
            {
                Location snapshot = new Location();
                snapshot.Update(lastLocation);
                return snapshot;
            }
        }

        public void SetLastLocation(Android.Locations.Location location)
        {
            lock (this)
            {
                lastLocation.Update(location.Latitude, location.Longitude);
            }
        }

        /// <summary>
        /// Every assignment adds a Failed handler and none is removed, so a failure of any
        /// connector ever assigned stops the inquirer.
        /// </summary>
        public ServerConnector ServerConnector
        {
            set
            {
                serverConnector = value;
                serverConnector.Failed += HandleServerConnectorFailed;
            }
        }

        public IInternetConnection InternetConnection
        {
            set
            {
                internetConnection = value;
            }
        }

        public UserManager UserManager
        {
            set
            {
                userManager = value;
            }
        }

        public Configuration Configuration
        {
            set
            {
                configuration = value;
            }
        }

        private void HandleServerConnectorFailed()
        {
            Stop();
        }

        /// <summary>
        /// With no accuracy or power requirement, GetBestProvider may pick any provider, limited to
        /// enabled ones by its true argument.
        /// </summary>
        public OnlineLocationInquirer(LocationManager locationManager)
        {
            this.locationManager = locationManager;
            lastLocation = new Location();
            locationCriteria = new Criteria();
            locationCriteria.Accuracy = Accuracy.NoRequirement;
            locationCriteria.PowerRequirement = Power.NoRequirement;
            locationListener = new LocationListener(this);
        }

        public void Switch()
        {
            Switch(false, false);
        }

        public void AutomaticStart()
        {
            if (configuration.AutoStartOnlineLocationTurnedOn && userManager.UserAvailable)
            {
                Start();
            }
        }

        public void Start()
        {
            Switch(true, true);
        }

        public void Stop()
        {
            Switch(true, false);
        }

        /// <summary>
        /// forceSwitch false toggles; forceSwitch true with forceTurnOn true only turns on, and
        /// with forceTurnOn false only turns off. For example, Start while already on matches
        /// neither branch and does nothing, and Stop while off does nothing either.
        /// </summary>
        private void Switch(bool forceSwitch, bool forceTurnOn)
        {
            lock (this)
            {
                if (!turnedOn && (!forceSwitch || forceSwitch && forceTurnOn))
                {
                    // CheckCanTurnOnOrFireFailed asks for the provider again and overwrites this
                    // value, so the provider registered below is the one it found.
                    locationProvider = locationManager.GetBestProvider(locationCriteria, true);

                    if (CheckCanTurnOnOrFireFailed())
                    {
                        // Updates come no more often than every 2000 ms and only after a move of
                        // at least 1 metre.
                        locationManager.RequestLocationUpdates(locationProvider, 2000, 1, locationListener);
                        turnedOn = true;
                        // Changed is raised while the lock is held and before the connector
                        // starts, so handlers already see TurnedOn as true.
                        FireChanged();
                        serverConnector.Start();
                    }
                }
                else if (turnedOn && (!forceSwitch || forceSwitch && !forceTurnOn))
                {
                    locationManager.RemoveUpdates(locationListener);
                    turnedOn = false;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Checks run in this order and stop at the first failure, so Failed carries one reason per
        /// attempt: with no role and no internet, only NoRole is reported.
        /// </summary>
        private bool CheckCanTurnOnOrFireFailed()
        {
            if (!userManager.UserIsInRole(RoleName.OnlineLocation))
            {
                FireFailed(OnlineLocationInquirerFailureReason.NoRole);
                return false;
            }

            if (!internetConnection.IsAvailable())
            {
                FireFailed(OnlineLocationInquirerFailureReason.NoInternetConnection);
                return false;
            }

            locationProvider = locationManager.GetBestProvider(locationCriteria, true);

            if (locationProvider == null)
            {
                FireFailed(OnlineLocationInquirerFailureReason.NoProvider);
                return false;
            }

            return true;
        }

        private void FireChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }

        private void FireFailed(OnlineLocationInquirerFailureReason failureReason)
        {
            if (Failed != null)
            {
                Failed(failureReason);
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so Android can call it as an ILocationListener; only fixes
        /// are handled, so a disabled provider does not turn the inquirer off.
        /// </summary>
        class LocationListener : Java.Lang.Object, ILocationListener
        {
            private OnlineLocationInquirer locationInquirer;

            public LocationListener(OnlineLocationInquirer locationInquirer)
            {
                this.locationInquirer = locationInquirer;
            }

            public void OnLocationChanged(Android.Locations.Location location)
            {
                locationInquirer.SetLastLocation(location);
            }

            public void OnProviderDisabled(string provider)
            {
            }

            public void OnProviderEnabled(string provider)
            {
            }

            public void OnStatusChanged(string provider, Availability status, Bundle extras)
            {
            }
        }
    }
}

/*
 * Keeps push registration in step with the chat notifications setting: Register registers only
 * when the setting is on, every change of the setting registers or unregisters, and the remaining
 * methods ask the GCM service for its state.
 */
namespace LanraRio
{
    public class PushManager
    {
        private IGcmService gcmService;
        private Configuration configuration;

        public IGcmService GcmService
        {
            set
            {
                gcmService = value;
            }
        }

        /// <summary>
        /// The GCM service must be set before this setting changes or Register runs, and each
        /// assignment adds one more change handler.
        /// </summary>
        public Configuration Configuration
        {
            set
            {
                configuration = value;
                configuration.ChatNotificationsChanged += HandleChatNotificationsChanged;
            }
        }

        public void Register()
        {
            if (configuration.ChatNotificationsTurnedOn)
            {
                gcmService.Register();
            }
        }

        private void HandleChatNotificationsChanged()
        {
            if (configuration.ChatNotificationsTurnedOn)
            {
                gcmService.Register();
            }
            else
            {
                gcmService.Unregister();
            }
        }

        public bool IsRegistered()
        {
            return gcmService.IsRegistered();
        }

        public string GetRegistrationId()
        {
            return gcmService.GetRegistrationId();
        }
    }
}

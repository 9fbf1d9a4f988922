/*
 * Holds a chat notification's sender, target mobile type and cloud messaging id.
 */
using System;

namespace CyraNor
{
    public class ChatNotification
    {
        public String From { get; set; }
        public MobileType ToMobileType { get; set; }
        public String ToCloudMessagingId { get; set; }
    }
}

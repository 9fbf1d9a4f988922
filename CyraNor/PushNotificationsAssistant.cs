/*
 * Holds a shared, writable static key string whose value is UserName.
 */
using System;

namespace CyraNor
{
    public class PushNotificationsAssistant
    {
        public static String UserNameKey = "UserName";
    }
}

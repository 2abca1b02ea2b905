// Stand-in for the device's local notifications: it holds the scheduled notifications; nothing is shown.
using System.Collections.Generic;

namespace peldador.NotificationServices
{
    public static class NotificationsCentral
    {
        public static readonly List<string> ScheduledNotifications = new List<string>();

        public static void ClearLocalNotifications()
        {
            ScheduledNotifications.Clear();
        }
    }
}

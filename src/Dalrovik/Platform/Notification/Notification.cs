/*
 * Plain data for a received or scheduled notification and for describing a local one.
 */
using System;

namespace Dalrovik.Platform.Notification
{
    public class Notification
    {
        public string Message { get; set; }
        public DateTime FireDate { get; set; }
    }

    public class LocalNotificationDescription
    {
        public string Message { get; set; }
    }
}

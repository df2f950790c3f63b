// Stand-in for the device's notification service (Dalrovik.Platform.Notification): registration
// succeeds, reminders set to fire in a time span are kept with their fire date and cancelled all at
// once, the badge count is kept; nothing is ever received and there is no push service.
using System;
using System.Collections.Generic;
using Dalrovik.Platform.Core;

namespace Dalrovik.Platform.Notification
{
    public class NotificationService : INotificationService
    {
        private readonly List<Notification> scheduled = new List<Notification>();
        public int BadgeCount { get; private set; }

        private static ServiceResponse<NotificationResponseCode, int> Answer(NotificationResponseCode code)
        {
            var h = new ServiceResponseHandle<NotificationResponseCode, int>();
            h.Fulfill(code, 0);
            return h.ServiceResponse;
        }

        public ServiceResponse<NotificationResponseCode> RegisterForNotifications(NotificationRegistrationType type)
        {
            Console.WriteLine("[notifications] registered for " + type);
            return Answer(NotificationResponseCode.Success);
        }

        public bool NumberOfReceivedNotifications(out int numberOfReceivedNotifications, NotificationType type)
        {
            numberOfReceivedNotifications = 0;
            return true;
        }

        public List<Notification> GetReceivedNotifications(NotificationType type) { return new List<Notification>(); }
        public void ConsumeReceivedNotification(Notification notification) { }
        public void ConsumeAllReceivedNotifications(NotificationType type) { }

        private bool Schedule(DateTime fireDate, string when, LocalNotificationDescription description)
        {
            scheduled.Add(new Notification { Message = description.Message, FireDate = fireDate });
            Console.WriteLine("[notifications] reminder " + when + ": " + description.Message);
            return true;
        }

        public bool ScheduleLocalNotificationIn(TimeSpan time, LocalNotificationDescription notificationDescription)
        {
            return Schedule(DateTime.Now + time, "in " + time, notificationDescription);
        }

        public bool ScheduleLocalNotificationAt(DateTime time, LocalNotificationDescription notificationDescription) { return false; }

        public List<Notification> GetScheduledLocalNotifications() { return new List<Notification>(scheduled); }

        public void CancelScheduledLocalNotification(Notification notification) { }

        public void CancelScheduledLocalNotifications()
        {
            Console.WriteLine("[notifications] " + scheduled.Count + " reminders cancelled");
            scheduled.Clear();
        }

        /// <summary>None arrives here, so the wait ends at once with no notification.</summary>
        public ServiceResponse<NotificationResponseCode, int> WaitForNextLocalNotification() { return Answer(NotificationResponseCode.Success); }
        public string GetPushToken() { return null; }
        public string GetPushType() { return null; }
        public ServiceResponse<NotificationResponseCode, int> WaitForNextRemoteNotification() { return Answer(NotificationResponseCode.RemoteNotificationsUnavailable); }

        public void SetBadgeCount(int count)
        {
            BadgeCount = count;
            Console.WriteLine("[notifications] badge " + count);
        }
    }
}

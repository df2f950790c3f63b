// Stand-in for the device's analytics SDK (Dalrovik.Platform.Analytics): prints each session and
// event with its attributes.
using System;
using System.Linq;

namespace Dalrovik.Platform.Analytics
{
    public class AnalyticsService : IAnalyticsService
    {
        private void Record(string line)
        {
            Console.WriteLine("[analytics] " + line);
        }

        private static string Describe(AnalyticsEvent e)
        {
            return e.Name + string.Concat(e.Attributes.Select(a => " " + a.Key + "=" + a.Value));
        }

        public void StartSession() { Record("session started"); }
        public void StopSession() { Record("session stopped"); }
        public void SendEvent(string name) { Record(name); }
        public void SendEvent(AnalyticsEvent analyticsEvent) { Record(Describe(analyticsEvent)); }
        public void SendEventForProvider(string providerId, AnalyticsEvent analyticsEvent) { Record(providerId + ": " + Describe(analyticsEvent)); }
        public void SendError(string name, string message) { Record("error " + name + ": " + message); }
        public void SendError(AnalyticsError error) { Record("error"); }
        public void SendErrorForProvider(string providerId, AnalyticsError error) { Record(providerId + ": error"); }
    }
}

using System.Collections.Generic;
using Dalrovik.Platform.Core;

namespace Dalrovik.Platform.Analytics
{
    /// <summary>
    /// A named event with attributes, sent through the registered analytics service.
    /// </summary>
    public class AnalyticsEvent
    {
        private Dictionary<string, object> attributes = new Dictionary<string, object>();

        public AnalyticsEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// In the order they were added; a key added again keeps its last value.
        /// </summary>
        public IDictionary<string, object> Attributes
        {
            get { return attributes; }
        }

        public void Add(string key, int value)
        {
            attributes[key] = value;
        }

        public void Add(string key, string value)
        {
            attributes[key] = value;
        }

        /// <summary>
        /// Nothing is sent when no analytics service is registered.
        /// </summary>
        public void Send()
        {
            IAnalyticsService service = ServiceRegistry.GetService<IAnalyticsService>();
            if (service != null)
            {
                service.SendEvent(this);
            }
        }
    }

    public class AnalyticsError
    {
    }
}

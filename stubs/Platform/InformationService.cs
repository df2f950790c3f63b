// Stand-in for the device information service (Dalrovik.Platform.Core): answers the keys the game
// asks of this device (not an iPad); unknown keys answer false with the default value.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dalrovik.Platform.Core
{
    public class InformationService : IInformationService
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>
        {
            { "hw.ios.is_ipad", false },
        };

        private static bool Get<T>(string key, out T rval)
        {
            object value;
            if (key != null && values.TryGetValue(key, out value))
            {
                rval = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            rval = default(T);
            return false;
        }

        public bool Query(string key, out int rval) { return Get(key, out rval); }
        public bool Query(string key, out string rval) { return Get(key, out rval); }
        public bool Query(string key, out bool rval) { return Get(key, out rval); }
        public bool Query(string key, out float rval) { return Get(key, out rval); }
        public bool Query(string key, out double rval) { return Get(key, out rval); }
    }
}

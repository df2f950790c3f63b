// Stand-in for the device information service (Dalrovik.Platform.Core): answers the keys the game
// asks of this device (an iPad when the engine's device model begins with "iPad"); unknown keys
// answer false with the default value.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dalrovik.Platform.Core
{
    public class InformationService : IInformationService
    {
        private static Dictionary<string, object> Values()
        {
            return new Dictionary<string, object>
            {
                { "hw.ios.is_ipad", UnityEngine.SystemInfo.deviceModel.StartsWith("iPad", StringComparison.Ordinal) },
            };
        }

        private static bool Get<T>(string key, out T rval)
        {
            object value;
            if (key != null && Values().TryGetValue(key, out value))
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

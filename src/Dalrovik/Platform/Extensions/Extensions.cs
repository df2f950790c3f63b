using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Dalrovik.Platform.Extensions
{
    /// <summary>
    /// Conversions for values that cross to and from the native library.
    /// </summary>
    public static class Extensions
    {
        public static string IntPtrByteArrayToString(this IntPtr bytes, int length)
        {
            byte[] buffer = new byte[length];
            Marshal.Copy(bytes, buffer, 0, length);
            return Encoding.UTF8.GetString(buffer);
        }

        public static bool ToBool(this int value)
        {
            return value != 0;
        }

        public static int ToInt32(this bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// False for a zero pointer, which carries no handle.
        /// </summary>
        public static bool GetGCHandle(this IntPtr ptr, out GCHandle handle)
        {
            handle = ptr == IntPtr.Zero ? default(GCHandle) : GCHandle.FromIntPtr(ptr);
            return ptr != IntPtr.Zero;
        }
    }
}

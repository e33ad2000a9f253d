using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.TransaqConnector.Model
{
    /// <summary>
    ///   Provides UTF8 string marshalling.
    /// </summary>
    internal static class MarshalUTF8
    {
        private static UTF8Encoding _utf8;

        static MarshalUTF8()
        {
            _utf8 = new UTF8Encoding();
        }

        /// <summary>
        ///   Converts between a managed Unicode string and an unmanaged UTF-8 string.
        /// </summary>
        /// <param name="data"> A managed string to be copied. </param>
        /// <returns> A pointer to the first character of the unmanaged string. </returns>
        public static IntPtr StringToHGlobalUTF8(string data)
        {
            byte[] buffer;
            IntPtr ptr;

            // The appended '\0' gives the unmanaged side a terminator, so the buffer is never
            // empty; an empty string becomes one zero byte.
            buffer = _utf8.GetBytes(data + '\0');

            // The caller owns this block and must release it with Marshal.FreeHGlobal. SizeOf of a
            // byte is 1, so the size equals the byte count.
            ptr = Marshal.AllocHGlobal(Marshal.SizeOf(buffer[0]) * buffer.Length);

            Marshal.Copy(buffer, 0, ptr, buffer.Length);

            return ptr;
        }

        public static string PtrToStringUTF8(IntPtr pData)
        {
            byte[] buffer;

            // the length in bytes up to the terminating zero (a UTF-8 character may take several bytes)
            int i = 0;
            while (Marshal.ReadByte(pData, i) != 0)
                i++;
            buffer = new byte[i];

            Marshal.Copy(pData, buffer, 0, i);

            return _utf8.GetString(buffer);
        }
    }
}

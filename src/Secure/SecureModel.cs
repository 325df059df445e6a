/*
 * Converts between plain strings and SecureString. One direction copies through an unmanaged
 * buffer; the other appends characters one at a time.
 */
namespace HYDRO.Core.Secure
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    public static class SecureModel
    {
        public static string SecureStringToString(SecureString value)
        {
            var valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                // Zeroes the unmanaged plaintext copy before freeing it, so only the returned
                // managed string keeps the text.
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        public static SecureString StringToSecureString(string text)
        {
            var secure = new SecureString();

            // A null input yields an empty SecureString instead of an exception.
            if (text != null)
            {
                foreach (var c in text)
                {
                    secure.AppendChar(c);
                }
            }

            return secure;
        }
    }
}

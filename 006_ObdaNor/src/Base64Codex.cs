/*
 * Wraps the framework's Base64 conversion for byte arrays and UTF-8 text, returning null instead
 * of throwing on null or rejected input.
 */
using System;
using System.Text;

namespace ObdaNor
{
    public class Base64Codex
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Encode(byte[] data)
        {
            string result = null;
            if (data == null)
            {
                return result;
            }

            result = Convert.ToBase64String(data);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Encode(string data)
        {
            string result = null;
            try
            {
                // Null or empty text gives an empty string, not null.
                if (string.IsNullOrEmpty(data))
                {
                    result = string.Empty;
                    return result;
                }

                // The UTF-8 bytes are Base64-encoded, then every '+' becomes '.' and every '/'
                // becomes '*'. For example, "???" encodes to "Pz8/" and is returned as "Pz8*". Any
                // exception yields null.
                result = Encode(Encoding.UTF8.GetBytes(data)).Replace('+','.').Replace('/','*');
            }
            catch
            {
                result = null;
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Decode(string data)
        {
            byte[] result = null;
            if (data == null)
            {
                return result;
            }

            // Any text that Convert.FromBase64String rejects gives null rather than an exception.
            try
            {
                result = Convert.FromBase64String(data);
            }
            catch
            {
                result = null;
            }
            return result;
        }
    }
}

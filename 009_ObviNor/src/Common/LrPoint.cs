/*
 * Converts strings to Base64 DES ciphertext and back. Text, key and IV are turned into UTF-8
 * bytes, run through DESCodex's static methods, and wrapped or unwrapped with Base64Codex. Each
 * encrypt method pairs with the decrypt method that uses the same IV: EnString(str, key) with
 * DeString(str, key), EnString(str, key, iv) with DeString(str, key, iv) when isaccount is false,
 * and EnBrariRelsString with DeBrariRelsString.
 */
using System.Runtime.CompilerServices;
using System.Text;

namespace ObviNor.Common
{
    public class LrPoint
    {
        private const string MYDES_IV = "<DES_IV_PLACEHOLDER>";

        private const string BrariRels_IV = "<ARCHIVES_IV_PLACEHOLDER>";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EnString(string str, string mykey, bool isaccount = false)
        {
            byte[] bStr = Encoding.UTF8.GetBytes(str);
            // Only the first 8 UTF-8 bytes of the key matter, because DESCodex truncates or
            // zero-pads to 8. The keys "abcdefgh1" and "abcdefgh2" therefore encrypt identically.
            byte[] bKey = Encoding.UTF8.GetBytes(mykey);
            byte[] bIV = Encoding.UTF8.GetBytes(isaccount ? MYDES_IV : MYDES_IV);
            // If encryption fails, DESCodex returns null and Base64Codex.Encode passes it on, so
            // the result is null rather than an exception.
            return Base64Codex.Encode(DESCodex.Encrypt(bKey, bIV, bStr));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EnBrariRelsString(string str, string mykey)
        {
            byte[] bStr = Encoding.UTF8.GetBytes(str);
            byte[] bKey = Encoding.UTF8.GetBytes(mykey);
            byte[] bIV = Encoding.UTF8.GetBytes(BrariRels_IV);
            return Base64Codex.Encode(DESCodex.Encrypt(bKey, bIV, bStr));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeBrariRelsString(string str, string mykey)
        {
            byte[] bKey = Encoding.UTF8.GetBytes(mykey);
            byte[] bIV = Encoding.UTF8.GetBytes(BrariRels_IV);
            byte[] data = Base64Codex.Decode(str);
            // A malformed Base64 string or a failed decryption gives null bytes, and
            // Encoding.GetString then throws ArgumentNullException to the caller.
            return Encoding.UTF8.GetString(DESCodex.Decrypt(bKey, bIV, data));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EnString(string str, string mykey, string MYIV, bool isaccount = false)
        {
            byte[] bStr = Encoding.UTF8.GetBytes(str);
            byte[] bKey = Encoding.UTF8.GetBytes(mykey);
            // With isaccount true, the fixed MYDES_IV replaces the supplied MYIV, so the output
            // decrypts with DeString(str, mykey).
            byte[] bIV = Encoding.UTF8.GetBytes(isaccount ? MYDES_IV : MYIV);
            return Base64Codex.Encode(DESCodex.Encrypt(bKey, bIV, bStr));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeString(string str, string mykey)
        {
            byte[] bKey = Encoding.UTF8.GetBytes(mykey);
            byte[] bIV = Encoding.UTF8.GetBytes(MYDES_IV);
            byte[] data = Base64Codex.Decode(str);
            return Encoding.UTF8.GetString(DESCodex.Decrypt(bKey, bIV, data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeString(string str, string mykey, string MYIV)
        {
            byte[] bKey = Encoding.UTF8.GetBytes(mykey);
            byte[] bIV = Encoding.UTF8.GetBytes(MYIV);
            byte[] data = Base64Codex.Decode(str);
            return Encoding.UTF8.GetString(DESCodex.Decrypt(bKey, bIV, data));
        }
    }
}

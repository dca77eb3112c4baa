/*
 * Encrypts strings with single DES and turns the ciphertext back into strings. EnString encodes
 * the text and key as UTF-8, picks an IV and calls the static DESCodex.Encrypt, whose throwaway
 * instance fits key and IV to exactly 8 bytes before a CryptoStream runs, then passes the bytes to
 * Base64Codex.Encode. DeString reverses that chain with Base64Codex.Decode, DESCodex.Decrypt and
 * UTF-8 decoding, always with the default IV.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.CompilerServices;
using DorreBex.Code;

namespace BrariRel.Codes.Common
{
    #region DLL
    public class LrPoint
    {
        // 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EnString(string str, string mykey, string miv = "")
        {
            Encoding utf8 = Encoding.UTF8;
            byte[] inputBytes = utf8.GetBytes(str);
            // Only the first 8 UTF-8 bytes of the key count: "secretkey1" loses its trailing "y1",
            // while "abc" becomes abc plus five zero bytes.
            byte[] bytes = utf8.GetBytes(mykey);
            // The IV is miv's bytes when BelnoRix.IsNotEmpty accepts it, otherwise the string from
            // ol99ukmDA(5246); both go through the same fit-to-8 rule.
            byte[] array = utf8.GetBytes(BelnoRix.IsNotEmpty(miv) ? miv : (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(5246));
            byte[] result = DESCodex.Encrypt(bytes, array, inputBytes);
            return Base64Codex.Encode(result);
        }

        // 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeString(string str, string mykey)
        {
            // With no IV parameter, this only reverses EnString output made on the default IV;
            // under CBC another IV garbles the first 8 bytes of plaintext.
            Encoding utf8 = Encoding.UTF8;
            byte[] bytes = utf8.GetBytes(mykey);
            byte[] array = utf8.GetBytes((string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(5246));
            byte[] result = DESCodex.Decrypt(bytes, array, Base64Codex.Decode(str));
            // A failed decryption leaves result null, and GetString then throws
            // ArgumentNullException.
            return utf8.GetString(result);
        }
    }
    #endregion

    #region DES加密
    public class DESCodex
    {
        /// <summary>
        /// Always 8 bytes, the DES key and block size; the setters overwrite it in place.
        /// </summary>
        private byte[] m_Key;
        private byte[] m_IV;

        // 构造函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DESCodex()
        {
            m_Key = new byte[8];
            m_IV = new byte[8];
        }

        // 属性
        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A copy, so changing the returned array cannot alter the stored key.
                return (byte[])this.m_Key.Clone();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                int num;
                // num is how many leading bytes get copied: 0 for null, at most 8.
                if (value == null)
                {
                    num = 0;
                }
                else if (value.Length >= 8)
                {
                    num = 8;
                }
                else
                {
                    num = value.Length;
                }
                for (int i = 0; i < num; i++)
                {
                    m_Key[i] = value[i];
                }
                // Zero-filling the tail clears bytes left by an earlier, longer key.
                for (int j = num; j < 8; j++)
                {
                    m_Key[j] = 0;
                }
            }
        }

        // 属性
        public byte[] IV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (byte[])this.m_IV.Clone();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same fit-to-8 rule as Key.
                int num;
                if (value == null)
                {
                    num = 0;
                }
                else if (value.Length >= 8)
                {
                    num = 8;
                }
                else
                {
                    num = value.Length;
                }
                for (int k = 0; k < num; k++)
                {
                    m_IV[k] = value[k];
                }
                for (int l = num; l < 8; l++)
                {
                    m_IV[l] = 0;
                }
            }
        }

        // 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            byte[] array = null;
            try
            {
                // Provider defaults are CBC with PKCS7 padding, so output rounds up to the next
                // multiple of 8: 5 bytes give 8, 8 bytes give 16.
                DESCryptoServiceProvider descriptionProvider = new DESCryptoServiceProvider();
                descriptionProvider.Key = m_Key;
                descriptionProvider.IV = m_IV;
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, descriptionProvider.CreateEncryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();
                array = memoryStream.ToArray();
                memoryStream.Close();
            }
            catch
            {
            }
            // Any exception in the try leaves array null, so callers get null instead of an
            // exception.
            return array;
        }

        // 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            byte[] array = null;
            try
            {
                DESCryptoServiceProvider descriptionProvider = new DESCryptoServiceProvider();
                descriptionProvider.Key = m_Key;
                descriptionProvider.IV = m_IV;
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, descriptionProvider.CreateDecryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                // Here FlushFinalBlock checks and strips the padding, so a wrong key or truncated
                // data usually fails at this step.
                cryptoStream.FlushFinalBlock();
                array = memoryStream.ToArray();
                memoryStream.Close();
            }
            catch
            {
            }
            return array;
        }

        // 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // A fresh instance per call keeps the static helpers free of shared state.
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            byte[] result = codex.Encrypt(data);
            return result;
        }

        // 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            // Keys sharing their first 8 bytes decrypt each other's output.
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            byte[] result = codex.Decrypt(data);
            return result;
        }
    }
    #endregion
}

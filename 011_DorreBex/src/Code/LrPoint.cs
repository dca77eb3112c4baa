/*
 * Encrypts strings with DES. LrPoint turns the text into UTF-8 bytes, passes them to DESCodex with
 * a key built from the caller's string and a fixed IV, and Base64-encodes the ciphertext; DeString
 * runs the same chain backwards. DESCodex holds an 8-byte key and an 8-byte IV, both normalised by
 * its property setters. Its static Encrypt and Decrypt build a fresh instance for each call.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.CompilerServices;

namespace DorreBex.Code
{
    public class LrPoint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EnString(string str, string mykey)
        {
            // keyByte holds the plaintext bytes; mykey supplies the DES key, which DESCodex.Key
            // cuts or zero-pads to 8 bytes, so "abcdefghXY" and "abcdefgh" encrypt identically.
            byte[] keyByte = Encoding.UTF8.GetBytes(str);
            byte[] myKeyByte = Encoding.UTF8.GetBytes(mykey);
            // The fixed IV is six UTF-8 bytes, so the IV setter appends two zero bytes; with the
            // IV fixed, equal plaintexts under one key give equal output.
            byte[] myIVByte = Encoding.UTF8.GetBytes("654321");
            // If encryption fails, DESCodex returns null and Encode(byte[]) passes that null on,
            // so EnString returns null.
            return Base64Codex.Encode(DESCodex.Encrypt(myKeyByte, myIVByte, keyByte));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeString(string str, string mykey)
        {
            byte[] myKeyByte = Encoding.UTF8.GetBytes(mykey);
            byte[] myIVByte = Encoding.UTF8.GetBytes("654321");
            // A bad Base64 string or a failed decryption each yields null, and
            // Encoding.UTF8.GetString(null) then throws ArgumentNullException, so DeString reports
            // failure by exception rather than by returning null.
            return Encoding.UTF8.GetString(DESCodex.Decrypt(myKeyByte, myIVByte, Base64Codex.Decode(str)));
        }
    }

    public class DESCodex
    {
        #region 变量
        /// <summary>
        /// Always exactly 8 bytes, the DES key size; only the Key setter changes its contents.
        /// </summary>
        private byte[] m_Key;

        private byte[] m_IV;

        #endregion 变量

        #region 构造函数

        public DESCodex()
        {
            m_Key = new byte[8];
            m_IV = new byte[8];
        }

        #endregion 构造函数

        #region 属性

        public byte[] Key
        {
            // Returns a copy, so callers cannot alter the stored key through the returned array.
            get { return (byte[])m_Key.Clone(); }
            set
            {
                // Copies at most 8 bytes and zero-fills the rest, e.g. a 3-byte value fills
                // positions 0–2 and positions 3–7 become 0; null fills all 8 with zero.
                int num = value == null ? 0 : (value.Length >= 0x8 ? 0x8 : value.Length);
                for (int i = 0; i < num; i++) m_Key[i] = value[i];
                for (int j = num; j < 0x8; j++) m_Key[j] = 0x0;
            }
        }

        public byte[] IV
        {
            get { return (byte[])m_IV.Clone(); }
            set
            {
                // Follows the same truncate-and-pad rule as Key.
                int num = value == null ? 0 : (value.Length >= 0x8 ? 0x8 : value.Length);
                for (int i = 0; i < num; i++) m_IV[i] = value[i];
                for (int j = num; j < 0x8; j++) m_IV[j] = 0x0;
            }
        }

        #endregion 属性

        #region 方法成员

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        {
            if (data == null) return null;

            // result stays null if any step in the try throws, including the assignment of the
            // key.
            byte[] result = null;
            try
            {
                // The provider defaults to CBC mode with PKCS7 padding, so the output length is
                // the next multiple of 8 above the input length: 5 bytes give 8, and 8 bytes give
                // 16.
                DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
                DES.Key = m_Key;
                DES.IV = m_IV;
                MemoryStream memory = new MemoryStream();
                CryptoStream encryptStream = new CryptoStream(memory, DES.CreateEncryptor(), CryptoStreamMode.Write);
                encryptStream.Write(data, 0x0, data.Length);
                // FlushFinalBlock writes the padded last block; reading memory before this call
                // would lose the final block.
                encryptStream.FlushFinalBlock();
                result = memory.ToArray();
                memory.Close();
            }
            catch { }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {
            if (data == null) return null;
            byte[] result = null;
            try
            {
                DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
                DES.Key = m_Key;
                DES.IV = m_IV;
                MemoryStream memory = new MemoryStream();
                CryptoStream encryptStream = new CryptoStream(memory, DES.CreateDecryptor(), CryptoStreamMode.Write);
                encryptStream.Write(data, 0x0, data.Length);
                // During decryption, FlushFinalBlock checks and strips the padding; a wrong key or
                // corrupted data usually fails that check, and the method returns null.
                encryptStream.FlushFinalBlock();
                result = memory.ToArray();
                memory.Close();
            }
            catch { }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // A new instance per call keeps the key and IV of one call separate from any other
            // call.
            DESCodex obj = new DESCodex();
            obj.Key = key;
            obj.IV = iv;
            return obj.Encrypt(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            DESCodex obj = new DESCodex();
            obj.Key = key;
            obj.IV = iv;
            return obj.Decrypt(data);
        }

        #endregion 方法成员
    }

    public class Base64Codex
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encode(byte[] data)
        {
            if (data == null) return null;
            return Convert.ToBase64String(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encode(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data)) return string.Empty;
                // After standard Base64, this overload swaps '+' for '.' and '/' for '*', and it
                // gives "" for null or empty text.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(data)).Replace('+', '.').Replace('/', '*');
            }
            catch { return null; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decode(string data)
        {
            if (data == null) return null;
            try
            {
                // Accepts only the standard Base64 alphabet; text that fails to decode returns
                // null.
                return Convert.FromBase64String((data));
            }
            catch { return null; }
        }
    }
}

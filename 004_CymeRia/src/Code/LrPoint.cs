/*
 * Encrypts and decrypts strings with DES and Base64. LrPoint turns text into UTF-8 bytes and hands
 * them, with a caller's UTF-8 key and a fixed IV, to DESCodex. It then Base64-encodes the cipher
 * bytes, or runs the same steps in reverse. DESCodex keeps an 8-byte key and IV, truncating or
 * zero-padding whatever it is given, and returns null instead of throwing when the provider fails.
 * Base64Codex wraps Convert's Base64 methods with null checks.
 */
using System;

using System.Security.Cryptography;
using System.IO;

namespace CymeRia.Code
{


    public class LrPoint
    {
        /// <summary>
        /// The same IV is used for every call; its UTF-8 bytes go through the IV setter, so only
        /// the first 8 bytes count and shorter values are zero-padded.
        /// </summary>
        private const string MYIV = "<DES_IV>";

        /// <summary>
        /// Null or empty input returns "" without encrypting. Otherwise DESCodex.Encrypt returns
        /// null on any failure, such as a key the provider refuses, and Base64Codex.Encode passes
        /// null through, so the result can then be null rather than "".
        /// </summary>
        public static string EnString(string str, string mykey)
        {
            if (string.IsNullOrEmpty(str)) return "";
            byte[] key = System.Text.Encoding.UTF8.GetBytes(mykey);
            byte[] iv = System.Text.Encoding.UTF8.GetBytes(GetKey());
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
            return Base64Codex.Encode(DESCodex.Encrypt(key, iv, buffer));
        }

        /// <summary>
        /// Any failure returns "": bad Base64 makes Decode return null, and a wrong key or corrupt
        /// data makes Decrypt return null; Encoding.GetString then throws on the null, and the
        /// catch turns that into "".
        /// </summary>
        public static string DeString(string str, string mykey)
        {
            try
            {
                if (string.IsNullOrEmpty(str)) return "";
                byte[] key = System.Text.Encoding.UTF8.GetBytes(mykey);
                byte[] iv = System.Text.Encoding.UTF8.GetBytes(GetKey());
                return System.Text.Encoding.UTF8.GetString(DESCodex.Decrypt(key, iv, Base64Codex.Decode(str)));
            }
            catch { return ""; }
        }

        /// <summary>
        /// Returns the IV constant; the key is always supplied by the caller.
        /// </summary>
        private static string GetKey()
        {

            string x = MYIV;

            return x;

        }

    }


    /// <summary>
    /// Holds one key and IV. Each Encrypt or Decrypt builds a fresh provider from them, so an
    /// instance can be reused for several messages; the static overloads build a throwaway instance
    /// per call.
    /// </summary>
    public class DESCodex
    {
        private byte[] m_Key;
        private byte[] m_IV;


        public DESCodex()
        {
            this.m_Key = new byte[8];
            this.m_IV = new byte[8];
        }

        public byte[] Key
        {
            get
            {
                // Returns a copy, so callers cannot change the stored key through the returned
                // array.
                return (byte[])this.m_Key.Clone();
            }
            set
            {
                // Copies at most 8 bytes and zero-fills the rest. A 5-byte value keeps bytes 0–4
                // and sets bytes 5–7 to 0; a 12-byte value keeps only its first 8 bytes; null sets
                // all 8 to 0.
                int i = value == null ? 0 : value.Length >= 8 ? 8 : value.Length;
                for (int j = 0; j < i; j++) this.m_Key[j] = value[j];
                for (int j = i; j < 8; j++) this.m_Key[j] = 0;
            }
        }

        public byte[] IV
        {
            get
            {
                return (byte[])this.m_IV.Clone();
            }
            set
            {
                // Same 8-byte copy-and-pad rule as Key.
                int i = value == null ? 0 : value.Length >= 8 ? 8 : value.Length;
                for (int j = 0; j < i; j++) this.m_IV[j] = value[j];
                for (int j = i; j < 8; j++) this.m_IV[j] = 0;
            }
        }

        /// <summary>
        /// Null input gives null. With the provider's default CBC mode and PKCS7 padding, output is
        /// rounded up to the next multiple of 8 and always gains at least one byte: 5 bytes become
        /// 8, and 8 bytes become 16. Any exception is swallowed and null is returned.
        /// </summary>
        public byte[] Encrypt(byte[] data)
        {
            if (data == null) return null;
            byte[] rv = null;
            try
            {
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                des.Key = this.m_Key;
                des.IV = this.m_IV;
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(data, 0, data.Length);
                // Writes the padded last block; without it the final block would be missing from
                // the memory stream.
                cs.FlushFinalBlock();
                rv = ms.ToArray();
                ms.Close();
            }
            catch
            {
            }
            return rv;
        }

        /// <summary>
        /// Mirror of Encrypt. Input whose length is not a multiple of 8, or whose padding does not
        /// check out after decrypting with this key, throws inside the try, so null is returned.
        /// </summary>
        public byte[] Decrypt(byte[] data)
        {
            if (data == null) return null;
            byte[] rv = null;
            try
            {
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                des.Key = this.m_Key;
                des.IV = this.m_IV;
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(data, 0, data.Length);
                cs.FlushFinalBlock();
                rv = ms.ToArray();
                ms.Close();
            }
            catch
            {
            }
            return rv;
        }

        /// <summary>
        /// Key and IV go through the property setters, so their 8-byte truncation and padding apply
        /// here too.
        /// </summary>
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            return codex.Encrypt(data);
        }

        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            return codex.Decrypt(data);
        }

    }



    public class Base64Codex
    {
        /// <summary>
        /// Standard Base64; null in gives null out.
        /// </summary>
        public static string Encode(byte[] data)
        {
            if (data == null) return null;
            return System.Convert.ToBase64String(data);
        }

        public static string Encode(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data)) return string.Empty;
                // After standard Base64 encoding, '+' becomes '.' and '/' becomes '*', so "a+b/"
                // comes out as "a.b*".
                return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data)).Replace('+', '.').Replace('/', '*');
            }
            catch { return null; }
        }

        public static byte[] Decode(string data)
        {
            if (data == null) return null;

            try
            {

                // Malformed Base64 throws FormatException, which the catch turns into null.
                return System.Convert.FromBase64String(data);

            }
            catch { return null; }
        }

    }

}

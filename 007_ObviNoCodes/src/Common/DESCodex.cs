/*
 * Encrypts and decrypts byte arrays with DES, using the provider's default mode and padding and an
 * 8-byte key and IV held by each instance. The Key and IV setters copy the input into fixed 8-byte
 * arrays. Encrypt and Decrypt each build a new provider from those arrays and pass the data
 * through a CryptoStream into a MemoryStream. The static overloads create a temporary instance,
 * set its key and IV, then delegate to it. A null input or any exception gives null.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace ObviNo.Codes.Common
{
    /// <summary>
    /// 使用DES进行加密和解密。
    ///
    /// If Encrypt or Decrypt returns null, the input may be null or could not be processed.
    /// </summary>
    public class DESCodex
    {
        /// <summary>
        /// Always exactly 8 bytes, the DES key and block size; the setters overwrite this array in
        /// place and never replace it.
        /// </summary>
        private byte[] m_Key;
        private byte[] m_IV;

        public DESCodex()
        {
            m_Key = new byte[8];
            m_IV = new byte[8];
        }

        /// <summary>
        /// The getter hands out a copy, so callers can't alter the stored key through the returned
        /// array.
        /// </summary>
        public byte[] Key
        {
            get
            {
                return (byte[])m_Key.Clone();
            }
            set
            {
                // nSize is how many input bytes to copy: 0 for null, the input length if shorter
                // than 8, else 8. A 5-byte value fills m_Key[0..4] and zeroes m_Key[5..7]; a
                // 10-byte value keeps only its first 8 bytes.
                int nSize = 0;
                if (value == null)
                {
                    nSize = 0;
                }
                else
                {
                    if (value.Length >= 8)
                    {
                        nSize = 8;
                    }
                    else
                    {
                        nSize = value.Length;
                    }
                }
                int i = 0;
                for (; i < nSize; ++i)
                {
                    m_Key[i] = value[i];
                }
                // Zero-fills the remainder so no bytes from an earlier, longer key survive.
                while (i < 8)
                {
                    m_Key[i] = (byte)0;
                    i++;
                }
            }
        }

        /// <summary>
        /// Fitted to 8 bytes by the same rules as Key.
        /// </summary>
        public byte[] IV
        {
            get
            {
                return (byte[])m_IV.Clone();
            }
            set
            {
                int nSize = 0;
                if (value == null)
                {
                    nSize = 0;
                }
                else
                {
                    if (value.Length >= 8)
                    {
                        nSize = 8;
                    }
                    else
                    {
                        nSize = value.Length;
                    }
                }
                int i = 0;
                for (; i < nSize; ++i)
                {
                    m_IV[i] = value[i];
                }
                while (i < 8)
                {
                    m_IV[i] = (byte)0;
                    i++;
                }
            }
        }
        /// <summary>
        /// 使用DES加密方式
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] data)
        {
            byte[] cipherData = null;
            bool bLackData = (data == null);
            if (bLackData)
            {
                return null;
            }
            // An invalid key or IV, a stream error or bad input all land in the catch and return
            // null.
            try
            {
                DESCryptoServiceProvider provider  = new DESCryptoServiceProvider();
                provider.Key = m_Key;
                provider.IV = m_IV;

                MemoryStream stream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(
                    stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                cStream.Write(data, 0, data.Length);
                // FlushFinalBlock pads and writes the last block, so the output is always a
                // multiple of 8 bytes: 5 input bytes give 8, and 8 input bytes give 16.
                cStream.FlushFinalBlock();
                cipherData = stream.ToArray();
                stream.Close();
            }
            catch (Exception)
            {
                return null;
            }
            byte[] retData = cipherData;
            return retData;
        }

        public byte[] Decrypt(byte[] data)
        {
            byte[] clearData = null;
            bool bLackData = (data == null);
            if (bLackData)
            {
                return null;
            }
            try
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Key = m_Key;
                provider.IV = m_IV;
                MemoryStream stream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(
                    stream, provider.CreateDecryptor(), CryptoStreamMode.Write);
                cStream.Write(data, 0, data.Length);
                // Flushing here checks and strips the padding. A wrong key or IV, or truncated
                // data, usually throws at this point and so returns null.
                cStream.FlushFinalBlock();
                clearData = stream.ToArray();
                stream.Close();
             }
             catch (Exception)
             {
                return null;
             }
            byte[] retData = clearData;
            return retData;
        }

        /// <summary>
        /// 使用DES加密方式
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // A throwaway instance, so static calls never share key state with other instances.
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            byte[] retData = codex.Encrypt(data);
            return retData;
        }

        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            // Decryption needs the same key and IV, fitted the same way, as were given to Encrypt.
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            byte[] retData = codex.Decrypt(data);
            return retData;
        }
    }
}

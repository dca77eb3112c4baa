/*
 * Wraps DES encryption and decryption of byte arrays using an 8-byte key and IV held in the
 * instance. Key and IV are always stored as exactly 8 bytes: the setters truncate or zero-pad what
 * they receive, and the getters hand out copies. The static Encrypt and Decrypt overloads build a
 * fresh instance per call, set Key and IV, then run the instance method. That method returns null
 * instead of throwing when the provider fails. Base64Codex likewise maps null or malformed input
 * to null.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

    /// <summary>
    /// 加密解密辅助类
    /// </summary>
    public class DESCodex
    {
        //密钥、初始化向量
        private byte[] m_Key;
        /// <summary>
        /// Both arrays are created once in the constructor and only overwritten in place by the
        /// setters, so their length stays at 8.
        /// </summary>
        private byte[] m_IV;

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DESCodex()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.MAcO6emzCk4MA();
            // Eight bytes is the DES key and block size; the setters' copy loops depend on that
            // length.
            m_Key = new byte[0x8];
            m_IV = new byte[0x8];
        }

        /// <summary>
        /// 获得或设置算法密钥
        /// </summary>
        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns a copy, so callers cannot alter the stored key through the returned
                // array.
                return (byte[]) m_Key.Clone();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Copies at most 8 bytes and zero-fills the rest. A 5-byte value fills bytes 0 to
                // 4 and clears 5 to 7, a 12-byte value keeps its first 8, and null clears all 8.
                int num = (value == null) ? 0 : ((value.Length >= 0x8) ? 0x8 : value.Length);
                for (int i = 0; i < num; i++)
                {
                    m_Key[i] = value[i];
                }
                for (int j = num; j < 0x8; j++)
                {
                    m_Key[j] = 0;
                }
            }
        }

        /// <summary>
        /// 获得或设置算法向量
        /// </summary>
        public byte[] IV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (byte[]) m_IV.Clone();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Follows the same truncate-or-pad rule as the Key setter.
                int num = (value == null) ? 0 : ((value.Length >= 0x8) ? 0x8 : value.Length);
                for (int i = 0; i < num; i++)
                {
                    m_IV[i] = value[i];
                }
                for (int j = num; j < 0x8; j++)
                {
                    m_IV[j] = 0;
                }
            }
        }

        /// <summary>
        /// 加密字节数组
        /// </summary>
        /// <param name="data">加密前数据</param>
        /// <returns>加密后数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            byte[] buffer = null;
            try
            {
                // The provider's defaults apply: CBC mode with PKCS7 padding. Output is therefore
                // the input length rounded up to the next multiple of 8, always adding at least
                // one byte, so 5 bytes give 8 and 8 bytes give 16. Any exception, such as the
                // provider rejecting the key, is swallowed and null is returned.
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Key = m_Key;
                provider.IV = m_IV;
                MemoryStream stream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                // FlushFinalBlock writes the padded last block; without it the final bytes would
                // be missing from ToArray.
                cryptoStream.FlushFinalBlock();
                buffer = stream.ToArray();
                stream.Close();
            }
            catch
            {
            }
            return buffer;
        }

        /// <summary>
        /// 解密字节数组
        /// </summary>
        /// <param name="data">解密前数据</param>
        /// <returns>解密后数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            byte[] buffer = null;
            try
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Key = m_Key;
                provider.IV = m_IV;
                MemoryStream stream = new MemoryStream();
                // A wrong key, wrong IV or damaged data usually fails the padding check at
                // FlushFinalBlock, and the catch turns that into null.
                CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();
                buffer = stream.ToArray();
                stream.Close();
            }
            catch
            {
            }
            return buffer;
        }

        /// <summary>
        /// 辅助加密字节数组
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="data">加密前数据</param>
        /// <returns>加密后数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // key and iv pass through the setters, so they are cut or zero-padded to 8 bytes
            // before use.
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            return codex.Encrypt(data);
        }

        /// <summary>
        /// 辅助解密字节数组
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="data">解密前数据</param>
        /// <returns>解密后数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encode(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            // Null gives null, so a failed DES result passes through as null.
            return Convert.ToBase64String(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decode(string data)
        {
            if (data == null)
            {
                return null;
            }
            try
            {
                // Malformed Base64 input gives null rather than throwing.
                return Convert.FromBase64String(data);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Base64Codex()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.MAcO6emzCk4MA();
        }
    }

/*
 * Encrypts and decrypts byte arrays with DES, using an 8-byte key and an 8-byte IV held by each
 * instance. The Key and IV setters copy at most eight bytes and fill the rest, so input of any
 * length, null included, leaves both fields exactly eight bytes long, and the getters return
 * copies. Encrypt and Decrypt each build a fresh DESCryptoServiceProvider from those fields and
 * write the data through a CryptoStream into memory. The static overloads wrap this in a throwaway
 * instance, and failures come back as null rather than as exceptions.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;


namespace ZalneZo
{
    public class DESCodex
    {
        private byte[] m_Key;
        private byte[] m_IV;
        /// <summary>
        /// 初始化 DESCodex 类的新实例
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DESCodex()
        {
            // Both buffers are sized to eight bytes only here and are never reallocated, because
            // the setters write into them in place.
            m_Key = new byte[8];
            m_IV = new byte[8];
        }

        /// <summary>
        /// 密钥
        /// </summary>
        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (byte[])m_Key.Clone(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A 5-byte value fills slots 0-4 and clears slots 5-7, a 12-byte value keeps only
                // its first eight bytes, and null clears all eight.
                int len = 0;
                if (value != null)
                {
                    len = (value.Length < 8) ? value.Length : 8;
                }
                for (int i = 0; i < len; i++)
                {
                    m_Key[i] = value[i];
                }
                for (int j = len; j < 8; j++)
                {
                    m_Key[j] = 0;
                }
            }
        }

        /// <summary>
        /// 初始化向量
        /// </summary>
        public byte[] IV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (byte[])m_IV.Clone(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Follows the same copy-up-to-eight-then-clear rule as the Key setter.
                int len = 0;
                if (value != null)
                {
                    len = (value.Length < 8) ? value.Length : 8;
                }
                for (int i = 0; i < len; i++)
                {
                    m_IV[i] = value[i];
                }
                for (int j = len; j < 8; j++)
                {
                    m_IV[j] = 0;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        { //加密函数
            byte[] result;
            bool flag = data == null;
            if (flag)
            {
                result = null;
            }
            else
            {
                try
                {
                    // The provider keeps its default CBC mode and PKCS7 padding, and Decrypt must
                    // build it the same way for ciphertext to round-trip.
                    DESCryptoServiceProvider dESCryptoService = new DESCryptoServiceProvider();
                    dESCryptoService.Key = m_Key;//设置密钥及密钥向量
                    dESCryptoService.IV = m_IV;
                    MemoryStream memoryStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoService.CreateEncryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    // FlushFinalBlock writes the padded last block, and without it that block
                    // would be missing from the output. For example, 10 input bytes give 16 bytes
                    // of ciphertext, 8 bytes give 16, and empty input gives 8.
                    cryptoStream.FlushFinalBlock();
                    result = memoryStream.ToArray();
                    memoryStream.Close();
                }
                catch
                {
                    // Any exception here, such as a rejected key, is swallowed and reported as
                    // null.
                    result = null;
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {  //解密函数
            byte[] result;
            bool flag = data == null;
            if (flag)
            {
                result = null;
            }
            else
            {
                try
                {
                    DESCryptoServiceProvider dESCryptoService = new DESCryptoServiceProvider();
                    dESCryptoService.Key = m_Key;//设置密钥及密钥向量
                    dESCryptoService.IV = m_IV;
                    MemoryStream memoryStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoService.CreateDecryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    // On decryption this step checks and strips the padding. A wrong key or IV, or
                    // input whose length is not a multiple of 8, usually throws
                    // CryptographicException here.
                    cryptoStream.FlushFinalBlock();
                    result = memoryStream.ToArray();
                    memoryStream.Close();
                }
                catch (Exception ex)
                {
                    // Unlike Encrypt, the exception text is passed to MyDebug.debug before null is
                    // returned.
                    MyDebug.debug(ex.ToString());
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// 对数据进行des加密
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        /// <param name="data">待加密数据</param>
        /// <returns>密文</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // The key and IV go through the setters, so they are truncated or extended to eight
            // bytes, and null data gives null.
            byte[] result = null;
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            result = codex.Encrypt(data);
            return result;
        }

        /// <summary>
        /// 对数据进行des解密
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        /// <param name="data">待解密数据</param>
        /// <returns>明文</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            // Uses the same setter normalisation as the static Encrypt, so it needs the same key
            // and IV bytes to recover the plaintext.
            byte[] result = null;
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            result = codex.Decrypt(data);
            return result;
        }
    }
}

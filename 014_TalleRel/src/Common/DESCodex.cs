/*
 * Encrypts and decrypts byte arrays with DES, using an 8-byte key and an 8-byte IV held by each
 * instance. The Key and IV setters copy at most eight bytes and zero-fill the rest, and the
 * getters hand out copies, so callers never hold the stored arrays. Encrypt and Decrypt push the
 * data through a CryptoStream into memory and return null on null input or on any failure. The
 * static overloads build a fresh instance, set the key and IV, and then delegate to it.
 */
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;

namespace TalleRel.Common
{
    /// <summary>
    /// DES加密解密
    /// </summary>
    public class DESCodex
    {
        /// <summary>
        /// 密码（8个字节ACSII码）
        /// </summary>
        private byte[] m_Key;
        /// <summary>
        /// 初始化向量（8个字节ACSII码）
        /// </summary>
        private byte[] m_IV;

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DESCodex()
        {
            
            // Both arrays stay eight bytes long, which is the DES key and block size. The setters
            // overwrite these arrays in place and never replace them.
            m_Key = new byte[8];
            m_IV = new byte[8];
        }




        /// <summary>
        /// 密码（ACSII码）
        /// </summary>
        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (byte[])m_Key.Clone();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Number of bytes to copy: 0 for null, otherwise the length capped at 8. For
                // example, a 5-byte value copies 5 bytes and zeroes positions 5 to 7, while a
                // 12-byte value keeps only its first 8.
                int e = value == null ? 0 : (value.Length < 8 ? value.Length : 8);
                for (int m = 0; m < e; m++)
                {
                    m_Key[m] = value[m];
                }
                for (int s = e; s < 8; s++)
                {
                    m_Key[s] = 0;
                }
            }
        }

        /// <summary>
        /// 初始化向量（ACSII码）
        /// </summary>
        public byte[] IV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (byte[])m_IV.Clone();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same copy-and-pad rule as Key, so a null IV clears all eight bytes.
                int e = value == null ? 0 : (value.Length < 8 ? value.Length : 8);
                for (int m = 0; m < e; m++)
                {
                    m_IV[m] = value[m];
                }
                for (int s = e; s < 8; s++)
                {
                    m_IV[s] = 0;
                }
            }
        }



        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="data">待加密数据</param>
        /// <returns>加密后数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        {
            byte[] val = null;
            if (data != null)
            {
                try
                {
                    DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // Under the provider's default PKCS7 padding, the output is the input
                        // length rounded up to the next multiple of 8 plus a full block when
                        // already aligned. For example, 10 bytes become 16 and 8 bytes become 16.
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateEncryptor(m_Key, m_IV), CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(data, 0, data.Length);
                            // FlushFinalBlock writes the padded last block, so reading the memory
                            // stream before this call would miss that block.
                            cryptoStream.FlushFinalBlock();
                            val = memoryStream.ToArray();
                            memoryStream.Close();
                        }
                    }
                }
                catch { }
            }
            // Null when data was null or when any step above threw.
            return val;
        }




        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="data">已加密数据</param>
        /// <returns>解密后数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {
            byte[] val = null;
            if (data != null)
            {
                try
                {
                    DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateDecryptor(m_Key, m_IV), CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(data, 0, data.Length);
                            // Here FlushFinalBlock checks and strips the padding, so a wrong key,
                            // a wrong IV or truncated input usually throws at this point and the
                            // method returns null.
                            cryptoStream.FlushFinalBlock();
                            val = memoryStream.ToArray();
                            memoryStream.Close();
                        }
                    }
                }
                catch { }
            }
            return val;
        }



        /// <summary>
        /// 加密静态函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // A new instance keeps each call's key and IV separate. Key and iv follow the same
            // truncate-and-zero-pad rule as the properties.
            DESCodex dESCodex = new DESCodex();
            dESCodex.Key = key;
            dESCodex.IV = iv;
            return dESCodex.Encrypt(data);
        }




        /// <summary>
        /// 解密静态函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            // Mirrors the static Encrypt, so using the same key and iv reverses its output.
            DESCodex dESCodex = new DESCodex();
            dESCodex.Key = key;
            dESCodex.IV = iv;
            return dESCodex.Decrypt(data);
        }
    }
}

/*
 * Encrypts and decrypts byte arrays with DES, using an 8-byte key and an 8-byte IV held by each
 * instance. The Key and IV setters copy the caller's bytes into fixed internal arrays. Encrypt and
 * Decrypt push the whole input through a CryptoStream into a MemoryStream, using those stored
 * values. The static overloads create a throwaway instance, set both values and delegate to the
 * instance methods, and all failures come back as null rather than as exceptions.
 */
using System;
using System.Security.Cryptography;
using System.IO;

namespace ZenteTo.Common
{
    /// <summary>
    /// DES密码安全服务提供程序
    /// 用于加密、解密数据
    /// </summary>
    public class DESCodex
    {        
        // 私钥
        private byte[] m_Key;
        // 初始化向量
        private byte[] m_IV;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DESCodex()
        {
            // These arrays are allocated once and never replaced; the setters only overwrite their
            // contents, so both always stay exactly 8 bytes long.
            m_Key = new byte[8];
            m_IV = new byte[8];
        }
        
        /// <summary>
        /// 密钥，长度为8
        /// </summary>
        public byte[] Key
        {
            get
            {
                // A copy is returned so that callers cannot change the stored key through the
                // array they receive.
                return (byte[])m_Key.Clone();
            }
            set
            {
                int iLength = (value == null) ? 0 : value.Length;
                // Longer input is cut short and shorter or null input is padded with zeros:
                // {1,2,3} is stored as {1,2,3,0,0,0,0,0}, and a 10-byte array keeps only its first
                // 8 bytes.
                iLength = Math.Min(iLength, 8);
                for (int i = 0; i < iLength; ++i)
                {
                    m_Key[i] = value[i];
                }
                for (int i = iLength; i < 8; ++i)
                {
                    m_Key[i] = 0;
                }
            }
        }

        /// <summary>
        /// 初始化向量，长度为8
        /// </summary>
        public byte[] IV
        {
            get
            {
                return (byte[])m_IV.Clone();
            }
            set
            {
                // The same cut-or-pad rule as Key, applied to the IV.
                int iLength = (value == null) ? 0 : value.Length;
                iLength = Math.Min(iLength, 8);
                for (int i = 0; i < iLength; ++i)
                {
                    m_IV[i] = value[i];
                }
                for (int i = iLength; i < 8; ++i)
                {
                    m_IV[i] = 0;
                }
            }
        }

        /// <summary>
        /// 加密数据
        /// 如果加密出错，返回null
        /// </summary>
        /// <param name="data">待加密的数据</param>
        /// <returns>返回加密后的数据，如果数据为null，返回null</returns>
        public byte[] Encrypt(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            byte[] btRetVal = null;

            try
            {
                DESCryptoServiceProvider des 
                    = new DESCryptoServiceProvider();
                // A new provider is created on each call and given the stored key and IV, along
                // with its default CBC mode and PKCS7 padding.
                des.Key = m_Key;
                des.IV = m_IV;

                MemoryStream msOutput = new MemoryStream();
                CryptoStream encStream
                    = new CryptoStream(msOutput, des.CreateEncryptor(), CryptoStreamMode.Write);
                encStream.Write(data, 0, data.Length);
                // FlushFinalBlock pads and writes the last block, so the output length is the next
                // multiple of 8 above the input length: 5 bytes give 8, 8 bytes give 16, and an
                // empty array gives 8.
                encStream.FlushFinalBlock();

                btRetVal = msOutput.ToArray();

                msOutput.Close();
            }
            catch
            {
            }

            return btRetVal;
        }

        /// <summary>
        /// 解密数据
        /// 如果数据不合法，返回null
        /// </summary>
        /// <param name="data">待解密的数据</param>
        /// <returns>返回解密后的数据，如果数据为null，返回null</returns>
        public byte[] Decrypt(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            byte[] btRetVal = null;

            try
            {
                DESCryptoServiceProvider des
                    = new DESCryptoServiceProvider();
                des.Key = m_Key;
                des.IV = m_IV;
                
                MemoryStream msOutput = new MemoryStream();
                CryptoStream decStream 
                    = new CryptoStream(msOutput, des.CreateDecryptor(), CryptoStreamMode.Write);
                decStream.Write(data, 0, data.Length);
                // Padding is checked and removed here. Bad padding from a wrong key or IV throws,
                // as does input whose length is not a multiple of 8, and the empty catch then
                // leaves null.
                decStream.FlushFinalBlock();

                btRetVal = msOutput.ToArray();

                msOutput.Close();
            }
            catch
            {
            }

            return btRetVal;
        }

        /// <summary>
        /// 加密数据
        /// 如果加密出错，返回null
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        /// <param name="data">待加密的数据</param>
        /// <returns>返回加密后的数据，如果数据为null，返回null</returns>
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            byte[] btRetVal = null;

            DESCodex des = new DESCodex();
            des.Key = key;
            des.IV = iv;
            // The setters never throw, whatever key or iv is passed, so any failure happens inside
            // Encrypt and surfaces as null.
            btRetVal = des.Encrypt(data);

            return btRetVal;
        }

        /// <summary>
        /// 解密数据
        /// 如果数据不合法，返回null
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        /// <param name="data">待解密的数据</param>
        /// <returns>返回解密后的数据，如果数据为null，返回null</returns>
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            byte[] btRetVal = null;

            DESCodex des = new DESCodex();
            des.Key = key;
            des.IV = iv;
            // Decryption needs the same key and IV bytes, after the same cut-or-pad rule, as were
            // used for encryption.
            btRetVal = des.Decrypt(data);

            return btRetVal;
        }

    }
}

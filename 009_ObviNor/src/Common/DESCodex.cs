/*
 * Encrypts and decrypts byte arrays with DES using an 8-byte key and an 8-byte IV. The Key and IV
 * setters fill all 8 bytes on every assignment, so the provider never sees a key or IV of the
 * wrong length. For each call, the instance methods build a fresh DESCryptoServiceProvider from
 * the current key and IV and push the data through a CryptoStream into a MemoryStream. Any failure
 * in these methods gives null. The static overloads set the key and IV on a throwaway instance and
 * call the matching instance method in one step.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace ObviNor.Common
{
    /// <summary>
    /// DES加密/解密类。
    /// </summary>
    public class DESCodex
    {
        /// <summary>
        /// Always exactly 8 bytes; the Key setter overwrites this array in place rather than
        /// replacing it.
        /// </summary>
        private byte[] m_Key;

        /// <summary>
        /// Same 8-byte, overwrite-in-place rule as m_Key, applied by the IV setter.
        /// </summary>
        private byte[] m_IV;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DESCodex()
        {
            m_Key = new byte[8];
            m_IV = new byte[8];
        }

        /// <summary>
        /// 密钥(注意：长度必须是8位)
        /// </summary>
        public byte[] Key
        {
            // Returns a copy, so callers cannot change the stored key through the returned array.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (byte[])m_Key.Clone(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Copies at most 8 bytes and zero-fills the rest. A 5-byte value keeps bytes 0–4
                // and sets 5–7 to 0, a 12-byte value keeps only its first 8 bytes, and null clears
                // all 8.
                int len = value == null ? 0 : (value.Length >= 8 ? 8 : value.Length);

                for (int i = 0; i < len; i++)
                    m_Key[i] = value[i];

                for (int i = len; i < 8; i++)
                    m_Key[i] = 0;
            }
        }
        /// <summary>
        /// 初始化向量(注意：长度必须是8位)
        /// </summary>
        public byte[] IV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (byte[])m_IV.Clone(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same truncate-or-zero-pad rule as the Key setter.
                int len = value == null ? 0 : (value.Length >= 8 ? 8 : value.Length);

                for (int i = 0; i < len; i++)
                    m_IV[i] = value[i];

                for (int i = len; i < 8; i++)
                    m_IV[i] = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        {
            if (data == null) return null;

            byte[] result = null;
            try
            {
                //得到密匙
                DESCryptoServiceProvider DesProvider = new
                DESCryptoServiceProvider();
                //设置私匙
                DesProvider.Key = m_Key;
                DesProvider.IV = m_IV;
                MemoryStream ms = new MemoryStream();

                //加密数据流
                CryptoStream cryStream = new CryptoStream(ms,
                    DesProvider.CreateEncryptor(),
                    CryptoStreamMode.Write);
                //将加密的数据写入到内存
                cryStream.Write(data, 0, data.Length);
                // FlushFinalBlock writes the last, padded block. With the provider's default PKCS7
                // padding, 5 input bytes give 8 output bytes and 8 input bytes give 16.
                cryStream.FlushFinalBlock();
                //将加密的数据保存到内存0字节起始位置开始
                result = ms.ToArray();
                ms.Close();
            }
            catch
            {
            }
            // Null if the provider or the stream threw, for example on a key the provider rejects.
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {
            if (data == null) return null;

            byte[] result = null;
            try
            {
                //得到密匙
                DESCryptoServiceProvider DesProvider = new
                DESCryptoServiceProvider();
                //设置私匙
                DesProvider.Key = m_Key;
                DesProvider.IV = m_IV;
                MemoryStream ms = new MemoryStream();
                //解密数据流
                CryptoStream cryStream = new CryptoStream(ms,
                    DesProvider.CreateDecryptor(),
                    CryptoStreamMode.Write);
                //将加密的数据写入到内存
                cryStream.Write(data, 0, data.Length);
                // On decryption, FlushFinalBlock checks and strips the padding. A wrong key or IV,
                // or input that is not a multiple of 8 bytes, usually throws here, and the method
                // then returns null.
                cryStream.FlushFinalBlock();
                //将加密的数据保存到内存0起始位为止
                result = ms.ToArray();
                ms.Close();
            }
            catch
            {
            }
            return result;
        }

        #region 静态方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // Each call uses a new instance, so the static overloads share no key state between
            // calls.
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            return codex.Encrypt(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            return codex.Decrypt(data);
        }
        #endregion
    }
}

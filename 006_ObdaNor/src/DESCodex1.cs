/*
 * Holds an 8-byte DES key and IV per instance and converts byte arrays to ciphertext and back
 * through a CryptoStream over a MemoryStream. The Key and IV setters force any input to exactly
 * eight bytes, and Encrypt and Decrypt read those stored arrays, so both should be set first. A
 * new instance starts with both arrays zeroed. The static overloads create a throwaway instance,
 * set both values and delegate to the instance methods, so no state is shared between calls.
 */
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace ObdaNor
{
    public class DESCodex1
    {
        //默认密钥
        private byte[] m_Key = new byte[8];
        //默认向量
        private byte[] m_IV = new byte[8];

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DESCodex1()
        {
        }

        /// <summary>
        /// 密钥
        /// </summary>
        public byte[] Key
        {
            get
            {
                // Returns a copy, so a caller who edits the result cannot change the key used by
                // later calls.
                return (byte[])m_Key.Clone();
            }
            set
            {
                // Caps the copy at eight bytes. A 3-byte value copies 3 bytes and the loop below
                // zero-fills the other 5, a 12-byte value keeps only its first 8, and null copies
                // nothing.
                int vlen = value == null ? 0 : (value.Length >= 8 ? 8 : value.Length);
                for (int dlop = 0; dlop < vlen; dlop++)
                {
                    m_Key[dlop] = value[dlop];
                }
                for (int dlop = vlen; dlop < 8; dlop++)
                {
                    m_Key[dlop] = 0;
                }
            }
        }

        /// <summary>
        /// 向量
        /// </summary>
        public byte[] IV
        {
            get { return (byte[])m_IV.Clone(); }
            set
            {
                // Uses the same rule as Key: the IV becomes the first eight bytes of value,
                // zero-padded when shorter.
                int vlen = value == null ? 0 : (value.Length >= 8 ? 8 : value.Length);
                for (int dlop = 0; dlop < vlen; dlop++)
                {
                    m_IV[dlop] = value[dlop];
                }
                for (int dlop = vlen; dlop < 8; dlop++)
                {
                    m_IV[dlop] = 0;
                }
            }
        }
        /// <summary>
        /// 加密字节
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        {
            byte[] buffer = null;
            if (data == null)
            {
                buffer = null;
            }
            else
            {
                // An exception thrown before buffer is assigned is swallowed, so the method
                // returns null, just as it does for null input.
                try
                {
                    // The provider's default CBC mode with PKCS7 padding makes the output a whole
                    // number of 8-byte blocks: 5 input bytes give 8, and exactly 8 give 16.
                    DESCryptoServiceProvider desp = new DESCryptoServiceProvider();
                    desp.Key = m_Key;
                    desp.IV = m_IV;
                    MemoryStream mm = new MemoryStream();
                    CryptoStream cs = new CryptoStream(mm, desp.CreateEncryptor(), CryptoStreamMode.Write);
                    cs.Write(data, 0, data.Length);
                    // Writes the final padded block; without this call the last block never
                    // reaches mm and the result is cut short.
                    cs.FlushFinalBlock();
                    buffer = mm.ToArray();
                    mm.Close();
                }
                catch
                {
                }
            }
            return buffer;
        }
        /// <summary>
        /// 解密字节
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {
            byte[] buffer = null;
            if (data == null)
            {
                buffer = null;
            }
            else
            {
                try
                {
                    DESCryptoServiceProvider desp = new DESCryptoServiceProvider();
                    desp.Key = m_Key;
                    desp.IV = m_IV;
                    MemoryStream mm = new MemoryStream();
                    // Strips the padding that Encrypt added, so the original length comes back.
                    // Input whose length is not a multiple of 8, or whose padding does not check
                    // out, throws here or at FlushFinalBlock and ends in the catch with null.
                    CryptoStream cs = new CryptoStream(mm, desp.CreateDecryptor(), CryptoStreamMode.Write);
                    cs.Write(data, 0, data.Length);
                    cs.FlushFinalBlock();
                    buffer = mm.ToArray();
                    mm.Close();
                }
                catch
                {
                }
            }
            return buffer;
        }
        /// <summary>
        /// 加密字节
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="data">内容</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            // A fresh instance per call keeps each caller's key and IV separate; the setters trim
            // or zero-pad key and iv to eight bytes.
            DESCodex1 icx = new DESCodex1();
            icx.Key = key;
            icx.IV = iv;
            byte[] buffer = icx.Encrypt(data);
            return buffer;
        }
        /// <summary>
        /// 解密字节
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="data">内容</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            // Recovers the data only with the same key and iv as the matching Encrypt call,
            // compared after the same eight-byte normalization.
            DESCodex1 icx = new DESCodex1();
            icx.Key = key;
            icx.IV = iv;
            byte[] buffer = icx.Decrypt(data);
            return buffer;
        }
    }

}

/*
 * Wraps DES encryption and decryption of byte arrays, using an 8-byte key and IV held by each
 * instance. The Key and IV setters turn any input into exactly 8 bytes. The instance Encrypt and
 * Decrypt methods then read those fields to set up a new DESCryptoServiceProvider on each call.
 * The static overloads build a throwaway instance, set Key and IV, and pass the data to the
 * instance methods, so nothing is shared between calls. Failures come back as a null return rather
 * than an exception.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
namespace ObdaRa.Code
{
    public class DESCodex
    {
        //指定加密算法的秘钥
        private Byte[] m_Key;
        //此8字节数组的值将用作初始化向量
        private Byte[] m_IV;

        //加密解密对象类初始化
        public DESCodex()
        {
            //加密算法的秘钥赋初始值
            m_Key = new Byte[8];
            //此8字节数组的值将用作初始化向量
            m_IV = new Byte[8];
        }
        /// <summary>
        /// 加密算法的秘钥
        /// </summary>
        public Byte[] Key
        {
            // Returns a copy, so a caller that edits the result cannot change the key that Encrypt
            // and Decrypt use.
            get { return (Byte[])m_Key.Clone(); ; }
            set
            {
                // Null counts as length 0 and at most 8 bytes are copied. For example, a 10-byte
                // value keeps its first 8, and a 3-byte value copies 3 and zero-fills the other 5,
                // so m_Key always stays exactly 8 bytes long.
                int count = (value == null ? 0 : value.Length);
                count = (count < 8 ? count : 8);
                for (int i = 0; i < count; i++) { m_Key[i] = value[i]; }
                for (int i = count; i < 8; i++) { m_Key[i] = (Byte)0; }
            }
        }
        /// <summary>
        /// IV初始化向量
        /// </summary>
        public Byte[] IV
        {
            get { return (Byte[])m_IV.Clone(); ; }
            set
            {
                // Same handling as Key: cut to 8 bytes, or fill the tail with zeros.
                int count = (value == null ? 0 : value.Length);
                count = (count < 8 ? count : 8);
                for (int i = 0; i < count; i++) { m_IV[i] = value[i]; }
                for (int i = count; i < 8; i++) { m_IV[i] = (Byte)0; }
            }
        }
        /// <summary>
        /// 加密,DES对称加密算法
        /// 输入要加密的原始数据byte数组,输出加密后的数据byte数组
        /// </summary>
        /// <param name="data"></param>
        /// <returns>返回一个新的加密数组,失败返回null</returns>        
        public Byte[] Encrypt(Byte[] data)
        {
            // Null input returns null before any provider is created.
            if (data == null) { return null; }
            try
            {
                Byte[] cryptByts = null;
                // Each call makes a new provider with the library defaults, CBC mode and PKCS7
                // padding.
                DESCryptoServiceProvider cryConTmp = new DESCryptoServiceProvider();
                cryConTmp.Key = m_Key;
                cryConTmp.IV = m_IV;
                //将加密后的二进制数据流实例化为cryto
                MemoryStream cryto = new MemoryStream();
                //CryptoStream类将数据链接到数据流，并对数据流进行变换
                CryptoStream cryp = new CryptoStream(cryto, cryConTmp.CreateEncryptor(), CryptoStreamMode.Write);
                cryp.Write(data, 0, data.Length);
                // FlushFinalBlock writes the padded last block, and without it the output would
                // lack that block. Under PKCS7 the output length is the next multiple of 8 above
                // the input length, so 5 bytes give 8 and 8 bytes give 16.
                cryp.FlushFinalBlock();
                cryptByts = cryto.ToArray();
                cryto.Close();
                return cryptByts;
            }
            catch { }
            // Any exception thrown inside the try ends up here, so callers see null instead of an
            // error.
            return null;
        }
        /// <summary>
        /// 解密,DES对称加密算法
        /// 输入要解密的数据byte数组,输出解密后的数据byte数组
        /// </summary>
        /// <param name="data"></param>
        /// <returns>返回一个新的解密数组,失败返回null</returns>        
        public Byte[] Decrypt(Byte[] data)
        {
            if (data == null) { return null; }
            try
            {
                Byte[] decrypt = null;
                DESCryptoServiceProvider cryConTmp = new DESCryptoServiceProvider();
                cryConTmp.Key = m_Key;
                cryConTmp.IV = m_IV;
                //对称算法的逆变换的加密二进制数据流实例化
                MemoryStream cryto = new MemoryStream();
                CryptoStream encStream = new CryptoStream(cryto, cryConTmp.CreateDecryptor(), CryptoStreamMode.Write);
                encStream.Write(data, 0, data.Length);
                // The final block's padding is checked and removed here. A wrong key or IV, or
                // input that is not a multiple of 8 bytes, can throw at this point and so yield
                // null.
                encStream.FlushFinalBlock();
                decrypt = cryto.ToArray();
                cryto.Close();
                return decrypt;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// DES加密数据
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">IV初始化向量</param>
        /// <param name="data">要加密的数据</param>
        /// <returns>加密成功返回加密后的数据，失败返回null</returns>
        public static Byte[] Encrypt(Byte[] key, Byte[] iv, Byte[] data)
        {
            // Each static call builds its own instance, so callers never share key or IV state.
            DESCodex des = new DESCodex();
            des.Key = key;
            des.IV = iv;
            return des.Encrypt(data);
        }
        /// <summary>
        /// DES解密数据
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="iv">IV初始化向量</param>
        /// <param name="data">要解密的数据</param>
        /// <returns>解密成功返回解密后的数据，失败返回null</returns>
        public static Byte[] Decrypt(Byte[] key, Byte[] iv, Byte[] data)
        {
            DESCodex des = new DESCodex();
            des.Key = key;
            des.IV = iv;
            return des.Decrypt(data);
        }
    }
}

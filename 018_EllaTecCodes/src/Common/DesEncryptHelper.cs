using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// DES with the key and IV the caller gives (PeldetraManager.2 CreateSWTBDTGShuoMingInfo: key, IV, text encoding, text).
    /// Key and IV are the encoding's bytes of the given texts; DES takes 8 bytes each, so another length throws and the
    /// caller's catch keeps the plain text. The cipher bytes are returned as Base64 (as 008's DesCodex gives its text).
    /// </summary>
    public static class DesEncryptHelper
    {
        public static string SwEncrypt(string key, string iv, Encoding encoding, string text)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                des.Key = encoding.GetBytes(key);
                des.IV = encoding.GetBytes(iv);
                byte[] data = encoding.GetBytes(text);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                        cs.FlushFinalBlock();
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
    }
}

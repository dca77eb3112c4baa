using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZalneZo
{
    /// <summary>The hex DES pair that Program (EncryptKey) and GetChat.17 call on LRPoint, as 006_ObdaNor's LRPoint has
    /// them; LRPoint.DeString/EnString are PublicClass.DeString/EnString in this part.</summary>
    public class LRPoint
    {
        public static string Encrypt(string pToEncrypt, string sKey)
        {
            try
            {
                var des = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(sKey), IV = Encoding.ASCII.GetBytes(sKey) };
                var ms = new MemoryStream();
                var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                var input = Encoding.Default.GetBytes(pToEncrypt);
                cs.Write(input, 0, input.Length);
                cs.FlushFinalBlock();
                var ret = new StringBuilder();
                foreach (var b in ms.ToArray()) ret.AppendFormat("{0:X2}", b);
                return ret.ToString();
            }
            catch
            {
                return "";
            }
        }

        public static string Decrypt(string pToDecrypt, string sKey)
        {
            try
            {
                var input = new byte[pToDecrypt.Length / 2];
                for (var x = 0; x < input.Length; x++) input[x] = (byte)Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16);
                var des = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(sKey), IV = Encoding.ASCII.GetBytes(sKey) };
                var ms = new MemoryStream();
                var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(input, 0, input.Length);
                cs.FlushFinalBlock();
                return Encoding.Default.GetString(ms.ToArray());
            }
            catch
            {
                return "";
            }
        }
    }
}

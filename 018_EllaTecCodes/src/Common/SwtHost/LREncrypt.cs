using System;
using System.Security.Cryptography;
using System.Linq;
using System.Text;

namespace EllaTec.Codes.Common.SwtHost
{
    /// <summary>Keyed encryption of settings and passwords (DES, key and IV from the MD5 of the key, Base64 text), and
    /// the hashes used to sign requests.</summary>
    public static class LREncrypt
    {
        private static DES Create(string key)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
            DES des = DES.Create();
            des.Key = hash.Take(8).ToArray();
            des.IV = hash.Skip(8).Take(8).ToArray();
            return des;
        }

        public static string Encrypt(string text, string key)
        {
            using (DES des = Create(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>The plain text of a cipher made by Encrypt with the same key; "" for a text that is not one.</summary>
        public static string Decrypt(string text, string key)
        {
            try
            {
                using (DES des = Create(key))
                {
                    byte[] data = Convert.FromBase64String(text ?? "");
                    return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>MD5 of the UTF-8 text, as 32 lower-case hex digits.</summary>
        public static string GetMD5(string text)
        {
            return Hex(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text ?? "")));
        }

        /// <summary>HMAC-SHA256 of the UTF-8 text with the UTF-8 secret, as lower-case hex digits.</summary>
        public static string GetHMACSHA256(string text, string secret)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret ?? "")))
                return Hex(hmac.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")));
        }

        private static string Hex(byte[] bytes)
        {
            var sb = new StringBuilder();
            foreach (byte b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}

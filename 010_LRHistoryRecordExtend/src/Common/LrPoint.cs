/*
 * Encrypts and decrypts strings with DES, keyed by a caller string and given an IV picked by an
 * enum value, and carries the result as Base64 text. LrPoint turns text into bytes and passes them
 * to DESCodex, which forces key and IV to exactly 8 bytes and runs the cipher; Base64Codex
 * converts between bytes and text. Decrypting needs the same key string and the same enum value
 * that were used to encrypt.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace LRHistoryRecordExtend.Common
{
    public class LrPoint
    {
        /// <summary>
        /// 配置文件中加密内容的默认密钥
        /// </summary>
        public const string DefaultKey = "DEFAULTK";

        /// <summary>
        /// The ciphertext is standard Base64: the byte[] Encode overload makes no character
        /// substitutions. A null from a failed encryption passes through as a null string.
        /// </summary>
        public static string EnString(String str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            Byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(str);
            Byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(mykey);
            // The IV bytes come from the string GetDesIVStr picks for lrpointkey, and the IV
            // setter keeps only their first 8 bytes.
            Byte[] bytesIV = Encoding.UTF8.GetBytes(GetDesIVStr(lrpointkey));

            return Base64Codex.Encode(DESCodex.Encrypt(bytesKey, bytesIV, clearBytes));
        }

        public static string DeString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            Byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(mykey);
            Byte[] bytesIV = Encoding.UTF8.GetBytes(GetDesIVStr(lrpointkey));

            // If str is not valid Base64 or decryption fails, the byte array is null and
            // Encoding.GetString throws ArgumentNullException here.
            return Encoding.UTF8.GetString(DESCodex.Decrypt(bytesKey, bytesIV, Base64Codex.Decode(str)));
        }

        private static string GetDesIVStr(EnumLrPointKey o)
        {
            // Preset to the same string CurrentSystemKey uses, so KyjKey and any value without a
            // case fall back to the current-system IV.
            string lrpointkey = XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45656);
            switch (o)
            {
                case EnumLrPointKey.CurrentSystemKey:
                    lrpointkey = XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45656);
                    break;
                case EnumLrPointKey.OldSwtKey:
                    lrpointkey = XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45690);
                    break;
                case EnumLrPointKey.KyjKey:
                    break;
                case EnumLrPointKey.ArchivesServer:
                    lrpointkey = XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45716);
                    break;
                case EnumLrPointKey.QQKF:
                    lrpointkey = XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45766);
                    break;
                case EnumLrPointKey.ClientSyncBaiduQualityData:
                    lrpointkey = XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45786);
                    break;
                default:
                    break;
            }

            return lrpointkey;
        }
    }

    public class DESCodex
    {
        /// <summary>
        /// Each field is always an 8-byte array, because the constructor allocates 8 bytes and the
        /// setters overwrite them in place.
        /// </summary>
        byte[] Key_Byte;
        byte[] IV_Byte;

        public DESCodex()
        {
            this.Key_Byte = new byte[8];
            this.IV_Byte = new byte[8];
        }

        public byte[] Key
        {
            get { return (byte[])Key_Byte.Clone(); }
            set
            {
                // The length is clamped to 8, copied, and the rest zero-filled: a 5-byte value
                // fills bytes 0 to 4 and zeroes 5 to 7, a 10-byte value keeps its first 8, and
                // null counts as length 0.
                int len = value == null ? 0 : value.Length >= 8 ? 8 : value.Length;
                for (int i = 0; i < len; i++)
                    Key_Byte[i] = value[i];
                for (int i = len; i < 8; i++)
                    Key_Byte[i] = 0;
            }
        }

        public byte[] IV
        {
            get { return (byte[])IV_Byte.Clone(); }
            set
            {
                int len = value == null ? 0 : value.Length >= 8 ? 8 : value.Length;
                for (int i = 0; i < len; i++)
                    IV_Byte[i] = value[i];
                for (int i = len; i < 8; i++)
                    IV_Byte[i] = 0;
            }
        }

        public byte[] Encrypt(byte[] data)
        {
            if (data == null) return null;
            byte[] outData = null;
            try
            {
                // DESCryptoServiceProvider defaults to CBC mode with PKCS7 padding, so the same
                // provider settings are needed on the decrypt side.
                DESCryptoServiceProvider _DES = new DESCryptoServiceProvider();
                _DES.Key = Key_Byte;
                _DES.IV = IV_Byte;

                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, _DES.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(data, 0, data.Length);
                // FlushFinalBlock adds PKCS7 padding, rounding the output up to a multiple of 8
                // bytes with a full extra block on an exact fit: 5 bytes give 8, and 8 bytes give
                // 16, which is 24 Base64 characters.
                cs.FlushFinalBlock();
                outData = ms.ToArray();

                ms.Close();
            }
            catch
            {
            }
            // Null means the data was null or the cipher threw, for example when DES rejects the
            // key.
            return outData;
        }

        public byte[] Decrypt(byte[] data)
        {
            if (data == null) return null;
            byte[] outData = null;
            try
            {
                DESCryptoServiceProvider _DES = new DESCryptoServiceProvider();
                _DES.Key = Key_Byte;
                _DES.IV = IV_Byte;

                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, _DES.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(data, 0, data.Length);
                // Here FlushFinalBlock checks the padding, so a wrong key or IV usually throws and
                // Decrypt returns null.
                cs.FlushFinalBlock();
                outData = ms.ToArray();
                ms.Close();
            }
            catch
            {
            }
            return outData;
        }

        /// <summary>
        /// Creates a new DESCodex on each call, so no key state is shared between calls.
        /// </summary>
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            DESCodex _DESTools = new DESCodex();
            _DESTools.Key = key;
            _DESTools.IV = iv;

            return _DESTools.Encrypt(data);
        }

        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            DESCodex _DESTools = new DESCodex();
            _DESTools.Key = key;
            _DESTools.IV = iv;

            return _DESTools.Decrypt(data);
        }

    }

    public class Base64Codex
    {
        public static string Encode(byte[] data)
        {
            if (data == null) return null;
            return Convert.ToBase64String(data);
        }

        public static string Encode(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data)) return string.Empty;
                // Unlike the byte[] overload, this one swaps '+' for '.' and '/' for '*', so its
                // output is not standard Base64 and Decode does not map the characters back.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(data)).Replace('+', '.').Replace('/', '*');

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null both for null input and for text that is not valid Base64, so callers
        /// cannot tell the two apart.
        /// </summary>
        public static byte[] Decode(string data)
        {
            if (data == null) return null;
            try
            {
                return Convert.FromBase64String(data);
            }
            catch
            {
                return null;
            }
        }

    }
}

using System.Text;

namespace ObviNo.Codes.Common
{
    /// <summary>
    /// 启动参数、进程消息与档案接口数据的 DES 加解密（Base64 文本）
    /// </summary>
    public class LrPoint
    {
        public static string EnString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            var data = Encoding.UTF8.GetBytes(str);
            var key = Encoding.UTF8.GetBytes(mykey);
            var iv = Encoding.UTF8.GetBytes(GetLrPointKey(lrpointkey));
            return Base64Codex.Encode(DESCodex.Encrypt(key, iv, data));
        }

        public static string DeString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            var key = Encoding.UTF8.GetBytes(mykey);
            var iv = Encoding.UTF8.GetBytes(GetLrPointKey(lrpointkey));
            return Encoding.UTF8.GetString(DESCodex.Decrypt(key, iv, Base64Codex.Decode(str)));
        }

        private static string GetLrPointKey(EnumLrPointKey keys)
        {
            switch (keys)
            {
                case EnumLrPointKey.OldSwtKey:
                    return "swt87654367812345rs11python";
                case EnumLrPointKey.ArchivesServer:
                    return "87654321";
                default:
                    return "12345678";
            }
        }
    }
}

using System.Text;

namespace ObdaRa.Code
{
    /// <summary>
    /// 参数加解密（DES + Base64，与主程序 EllaTec 的 LrPoint 相同）
    /// </summary>
    public static class MyPoint
    {
        private const string MainExeKey = "12345678";
        private const string ArchivesKey = "87654321";

        public static string EnString(string str, string mykey)
        {
            return Encode(str, mykey, MainExeKey);
        }

        public static string MainExeDeString(string str, string mykey)
        {
            return Decode(str, mykey, MainExeKey);
        }

        public static string ArchiveEnString(string str, string mykey)
        {
            return Encode(str, mykey, ArchivesKey);
        }

        public static string ArchiveDeString(string str, string mykey)
        {
            return Decode(str, mykey, ArchivesKey);
        }

        private static string Encode(string str, string mykey, string iv)
        {
            return System.Convert.ToBase64String(DESCodex.Encrypt(Encoding.UTF8.GetBytes(mykey), Encoding.UTF8.GetBytes(iv), Encoding.UTF8.GetBytes(str)));
        }

        private static string Decode(string str, string mykey, string iv)
        {
            return Encoding.UTF8.GetString(DESCodex.Decrypt(Encoding.UTF8.GetBytes(mykey), Encoding.UTF8.GetBytes(iv), System.Convert.FromBase64String(str)));
        }
    }
}

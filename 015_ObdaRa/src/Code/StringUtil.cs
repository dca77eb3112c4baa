/*
 * Offers stateless static helpers: a random GUID without hyphens, an MD5 hex digest of a string,
 * and the MAC address of the first IP-enabled adapter reported by WMI.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Management;

namespace ObdaRa.Code
{
    public class StringUtil
    {
        public static string GetNewGuid()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static string GetMd5(string source)
        {
            // 创建MD5类的实例，通过hash code生成数组
            MD5 md5 = MD5.Create();
            // Encoding.Default follows the machine's code page, so non-ASCII input can hash
            // differently on different machines.
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(source));

            // 拼接字符串
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16-byte hash becomes 32
                // characters.
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        public static string GetMacAddress() //获取客户端Mac地址
        {
            try
            {
                string macAddress = string.Empty;

                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc2 = mc.GetInstances();

                foreach (ManagementObject mo in moc2)
                {
                    bool IsConnect = (bool)mo["IPEnabled"];
                    if (IsConnect == true)
                    {
                        macAddress = mo["MacAddress"].ToString();
                    }

                    mo.Dispose();

                    // The loop stops at the first IP-enabled adapter with a non-empty MAC; other
                    // adapters leave macAddress empty and the search goes on.
                    bool isFound = !string.IsNullOrEmpty(macAddress);

                    if (isFound)
                    {
                        break;
                    }
                }

                return macAddress;
            }
            catch (Exception ex)
            {
                // Any WMI failure returns an empty string, the same result as finding no
                // qualifying adapter.
                ErrorLog.AddErrorLog(ex, "获取MAC地址异常");
                return string.Empty;
            }
        }
    }
}

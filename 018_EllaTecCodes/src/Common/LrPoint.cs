/*
 * Encodes text to a Base64 string and back through a DES codec. EnString turns the text and caller
 * key into UTF-8 bytes, adds a second key chosen by an enum value, passes all three to
 * DESCodex.Encrypt and Base64-encodes the result. DeString runs the same steps in reverse. A
 * string decodes correctly only with the same caller key and enum value it was encoded with.
 */
extern alias IxreDorExe;
using System.Text;
using EllaTec.Codes.Model.Enum;
// The DES and Base64 helpers stand in part 008 (IxreDor, referenced under the alias IxreDorExe: its helpers are in the global namespace).
using Base64Codex = IxreDorExe::Base64Codex;
using DESCodex = IxreDorExe::DESCodex;

namespace EllaTec.Codes.Common
{
    public class LrPoint
    {
        public static string EnString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            var data = Encoding.UTF8.GetBytes(str);
            var key = Encoding.UTF8.GetBytes(mykey);
            var desKeys = Encoding.UTF8.GetBytes(GetLrPointKey(lrpointkey));
            // Base64 is applied last so the encrypted bytes come back as text.
            return Base64Codex.Encode(DESCodex.Encrypt(key, desKeys, data));
        }

        public static string DeString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            var key = Encoding.UTF8.GetBytes(mykey);
            var desKeys = Encoding.UTF8.GetBytes(GetLrPointKey(lrpointkey));
            // The steps mirror EnString in reverse order: Base64 decode, decrypt, then UTF-8
            // decode.
            return Encoding.UTF8.GetString(DESCodex.Decrypt(key, desKeys, Base64Codex.Decode(str)));
        }

        private static string GetLrPointKey(EnumLrPointKey keys)
        {
            // KyjKey and any enum value without a case return this initial value.
            var key = "12345678";
            switch (keys)
            {
                case EnumLrPointKey.CurrentSystemKey:
                    key = "12345678";
                    break;
                case EnumLrPointKey.OldSwtKey:
                    key = "swt87654367812345rs11python";
                    break;
                case EnumLrPointKey.KyjKey:
                    break;
                case EnumLrPointKey.ClientSyncBaiduQualityData:
                    key = "1ll!@#$";
                    break;
                case EnumLrPointKey.ArchivesServer:
                    key = "87654321";
                    break;
                case EnumLrPointKey.QQKF:
                    key = "MGXFmobpvv";
                    break;
                default:
                    break;
            }
            return key;
        }
    }
}

using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

// The maker of the seat settings' parameter names that the login initialisation (DaoSwtServer.InitLoginData) asks the
// chat server for. The class stands nowhere in the repo and the names it builds are hidden (moved out of the code), so
// each name is a placeholder made from the data field and the suffix the caller gives, as the other hidden-string
// stand-ins do ("#<name>"); the server stand-in answers under the same placeholders. Only the members the callers use.
namespace EllaTec.Codes.Dal
{
    public static class Dou
    {
        /// <summary>The language suffixes of the per-language settings (hidden).</summary>
        public static readonly string ZH_CN = "#Dou.ZH_CN";
        public static readonly string ZH_TW = "#Dou.ZH_TW";
        public static readonly string EN_US = "#Dou.EN_US";
        public static readonly string JA_JP = "#Dou.JA_JP";
        public static readonly string KO_KR = "#Dou.KO_KR";

        /// <summary>The parameter name of a data field (hidden): "#EnumDbDataField.&lt;field&gt;".</summary>
        public static string DbParaName(EnumDbDataField field)
        {
            return "#EnumDbDataField." + field;
        }

        /// <summary>The parameter name of a data field with the caller's suffix (a setting name, "share", "admin", or
        /// the seat's setting number): "#EnumDbDataField.&lt;field&gt;.&lt;suffix&gt;".</summary>
        public static string DbParaName(EnumDbDataField field, string suffix)
        {
            return DbParaName(field) + "." + suffix;
        }

        /// <summary>The seat's setting number that ends the per-seat parameter names (hidden): a placeholder.</summary>
        public static string GetSiteSettingCharNum(ModSwtPoolSyncItem swtItem)
        {
            return "#Dou.GetSiteSettingCharNum";
        }
    }
}

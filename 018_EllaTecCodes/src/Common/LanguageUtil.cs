/*
 * Maps language identifiers, ignoring case, to either a display name or a canonical key, using two
 * independent static switch lookups that share no state. Each method lowercases non-null input,
 * then matches it against fixed alias lists. They fall back differently: one to the cn display
 * name, the other to a value chosen by whether the lng application setting is empty.
 */
using System;

namespace EllaTec.Codes.Common
{
    public class LanguageUtil
    {
        // 根據 lng 返回 語係全名
        public static string CheckLngFromKey(string lng)
        {
            if (lng != null)
            {
                // Lowercasing lets "EN" and "en" hit the same label; null is skipped because
                // calling ToLower on it would throw.
                lng = lng.ToLower();
            }

            string TempValue = lng;
            string Result;

            // A null value matches no case label and lands in default, so null and any unknown key
            // such as "fr" get the same name as "cn".
            switch (TempValue)
            {
                case "golbal":
                case "golbal_alias_1":
                    {
                        Result = "golbal";
                        break;
                    }
                case "test":
                case "test_alias_1":
                    {
                        Result = "test";
                        break;
                    }
                // The alias lists here differ from CheckLngKey (en_alias_5 appears only here), so
                // a key can match in one method and fall back in the other.
                case "en":
                case "en_alias_1":
                case "en_alias_2":
                case "en_alias_3":
                case "en_alias_4":
                case "en_alias_5":
                    {
                        Result = "英文";
                        break;
                    }
                case "jp":
                case "jp_alias_1":
                case "jp_alias_2":
                    {
                        Result = "日文";
                        break;
                    }
                // These labels share the default block, so adding or removing one never changes
                // the result.
                case "cn":
                // "cn_hant" old key
                case "cn_hant":
                case "cn_alias_1":
                case "cn_alias_2":
                case "cn_alias_3":
                default:
                    {
                        Result = "小中";
                        break;
                    }
            }

            return Result;
        }

        // 根據 lng 返回 語係 key
        public static string CheckLngKey(string lng)
        {
            if (lng != null)
            {
                lng = lng.ToLower();
            }

            string TempValue = lng;

            // Matched keys return at once; only null or unknown input reaches the settings check
            // below.
            switch (TempValue)
            {
                case "en":
                case "en_alias_1":
                case "en_alias_2":
                case "en_alias_3":
                case "en_alias_4":
                    {
                        return "en";
                    }
                case "cn":
                case "cn_hant":
                case "cn_alias_1":
                case "cn_alias_2":
                case "cn_alias_3":
                case "cn_alias_4":
                    {
                        return "cn";
                    }
                case "jp":
                case "jp_alias_1":
                case "jp_alias_2":
                    {
                        return "jp";
                    }
                case "test":
                case "test_alias_1":
                case "test_alias_2":
                case "test_alias_3":
                case "test_alias_4":
                    {
                        return "test";
                    }
                case "golbal":
                case "golbal_alias_1":
                    {
                        return "golbal";
                    }
            }

            // 檢查是否为設置，暂使用配置檔
            bool chk = string.IsNullOrEmpty(Properties.Settings.Default.lng);
            if (chk) // 如果是空白 使用預設 golab
            {
                return "golbal"; // 预设为 golbal
            }

            // Reached for null or unknown input when the lng setting holds any text; the setting's
            // value is never read, so "fr" with a setting of "jp" still gives "cn".
            return "cn";
        }
    }
}

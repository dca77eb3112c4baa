/*
 * Maps a visitor type index to a hex color string and to a display name. The int color overload
 * turns the number into text and reuses the string switch. The name lookup splits a fixed
 * pipe-separated list of five names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EllaTec.Codes.Common
{
    public class SwtVisitorTypeColorUtil
    {
        public static string GetVisitorTypeColorByIndex(string index)
        {
            string result;
            // Matching is an exact string comparison, so inputs such as "00", " 1" or null fall
            // through to default.
            switch (index)
            {
                case "0":
                    result = "#5983fb";
                    break;
                case "1":
                    result = "#a8daf2";
                    break;
                case "2":
                    result = "#76F261";
                    break;
                case "3":
                    result = "#ff90c0";
                    break;
                case "4":
                    result = "#ff9f42";
                    break;
                // Any unknown index gets the same color as "0".
                default:
                    result = "#5983fb";
                    break;
            }
            return result;
        }

        public static string GetVisitorTypeColorByIndex(int index)
        {
            // For example, 3 becomes "3" and returns "#ff90c0", while 7 returns the default color.
            return GetVisitorTypeColorByIndex(index.ToString());
        }

        public static string GetVisitorTypeNameByIndex(int index)
        {
            string result;
            // Negative indexes skip the lookup and return an empty string.
            if (index > -1)
            {
                List<string> list = "类型1|类型2|类型3|类型4|类型5".Split(new char[]
                {
                    '|'
                }).ToList<string>();
                // The valid range is 0 to 4. For index 5, Count - 1 is 4, which is less than 5, so
                // an empty string is returned.
                if (list.Count - 1 >= index)
                {
                    string str = list[index];
                    result = str;
                    return result;
                }
            }
            result = "";
            return result;
        }
    }
}

/*
 * Substitutes characters in a string and back again: JAPEncode replaces each character whose code
 * is listed in ascLists with the marker "[37", that code and "]", and JAPDecode walks the same
 * table in the same order, turning each such marker into its character. Both return null or empty
 * input unchanged and share only the public static table.
 */
using System;

namespace ZalneZo
{
    /// <summary>
    /// JAP加密/解密类
    /// </summary>
    public class JAP
    {
        /// <summary>
        /// ASCII数组
        /// </summary>
        public static int[] ascLists = new int[32] { 69, 122, 67, 105, 
        201, 120, 52, 120, 
        25, 220, 233, 114, 
        56, 197, 148, 156, 
        174, 154, 190, 39, 
        208, 12, 202, 135, 
        140, 29, 3, 177, 
        178, 150, 209, 21 };
        /// <summary>
        /// JAP加密
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string JAPEncode(string txt)
        {
            bool toEncode = string.IsNullOrEmpty(txt) == false;
            if (!toEncode)
            {
                return txt;
            }

            string result = txt;
            string txt_code;
            for (int i = 0; i < JAP.ascLists.Length; i++)
            {
                // Convert.ToChar turns the table entry into its character; every entry lies
                // between 0 and 255, so none throws.
                char ascLst = Convert.ToChar(JAP.ascLists[i]);
                txt_code = ascLst.ToString();
                if (result.IndexOf(txt_code) >= 0)
                {
                    // Replace swaps every occurrence at once, so code n becomes the text [37n].
                    result = result.Replace(@txt_code, @"[37" + JAP.ascLists[i] + "]");
                }
            }

            return result;
        }
        /// <summary>
        /// JAP解密
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string JAPDecode(string txt)
        {
            bool toDecode = string.IsNullOrEmpty(txt) == false;
            if (!toDecode)
            {
                return txt;
            }

            string result = txt;
            string txt_code;
            for (int i = 0; i < JAP.ascLists.Length; i++)
            {
                txt_code = @"[37" + JAP.ascLists[i] + "]";
                if (result.IndexOf(txt_code) >= 0)
                {
                    // Restores the character for every occurrence of this entry's marker.
                    result = result.Replace(txt_code, Convert.ToChar(JAP.ascLists[i]).ToString());
                }
            }

            return result;
        }
    }
}

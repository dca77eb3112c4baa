/*
 * Translates between a place's pinyin and its name by looking it up in PlaceSupportLibrary.txt, a
 * JSON array of objects with "pinyin" and "name" keys. Each call reads and parses the whole file
 * again, then scans it for the first matching element. When the file is missing, cannot be parsed,
 * or holds no match, the input is returned unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRel.Common
{
    public class NationalProvinceCity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PlaceName(string pinyin)
        {
            var oldnamr = pinyin;
            try
            {
                // The relative path resolves against the current working directory.
                if (!File.Exists("PlaceSupportLibrary.txt"))
                {
                    return oldnamr;
                }
                string json = File.ReadAllText("PlaceSupportLibrary.txt", Encoding.Default);
                JArray jarraycity = JArray.Parse(json);
                int i = 0;
                bool pinyinexists = false;
                while (i < jarraycity.Count)
                {
                    // Only the input is lowercased, so a stored pinyin must already be lowercase
                    // to match: input "ABC" finds "abc" but never "Abc".
                    if (((JArray)jarraycity)[i]["pinyin"].ToString().Equals(pinyin.ToLower()))
                    {
                        pinyinexists = true;
                        break;
                    }
                    i++;
                }
                if (pinyinexists)
                {
                    return ((JArray)jarraycity)[i]["name"].ToString();
                }
            }
            catch
            {
               
            }
            // Reached on no match or on any caught exception, such as malformed JSON or a null
            // pinyin.
            return oldnamr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PlaceNamePinYin(string name)
        {
            var oldpinyin = name;
            try
            {
                if (!File.Exists("PlaceSupportLibrary.txt"))
                {
                    return oldpinyin;
                }
                string json = File.ReadAllText("PlaceSupportLibrary.txt", Encoding.Default);
                JArray jarraycity = JArray.Parse(json);
                int i = 0;
                bool nameexists = false;
                while (i < jarraycity.Count)
                {
                    // Exact, case-sensitive comparison, unlike the lowercased pinyin match in
                    // PlaceName.
                    if (((JArray)jarraycity)[i]["name"].ToString().Equals(name))
                    {
                        nameexists = true;
                        break;
                    }
                    i++;
                }
                if (nameexists)
                {
                    return ((JArray)jarraycity)[i]["pinyin"].ToString();
                }
            }
            catch
            {
                
            }
            // A null name never matches and comes back as null.
            return oldpinyin;
        }


    }
}

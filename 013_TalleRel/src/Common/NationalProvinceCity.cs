/*
 * Maps between Chinese place names and their pinyin using a JSON array of objects with "name" and
 * "pinyin" fields, read from PlaceSupportLibrary.txt in the current working directory. Both
 * lookups reread and reparse the whole file on every call, scan the entries in order and stop at
 * the first match. If the file is missing, unreadable or malformed, or nothing matches, each
 * method returns its input unchanged.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.IO;

namespace TalleRel.Common
{
    /// <summary>
    /// 解析中国城市信息，需要导入PlaceSupportLibrary.txt城市数据
    /// JSON 中国省市地区数据
    /// http://www.mca.gov.cn/article/sj/xzqh/2019/
    /// 需要JSON.NET库支持
    /// </summary>
    public class NationalProvinceCity
    {
        /// <summary>
        /// pinyin
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns>name</returns>
        public static string PlaceName(string pinyin)
        {

            // name starts as the input, so any failed lookup returns it as given.
            string name = pinyin;
            if (1 == 1)
            {
                try
                {

                    if (File.Exists("PlaceSupportLibrary.txt"))
                    {
                        // Encoding.Default decodes the bytes, so the file must be saved in the
                        // platform's default encoding for names to compare correctly.
                        var data = File.ReadAllText("PlaceSupportLibrary.txt", Encoding.Default);

                        //将JSON数据解析
                        JArray ja = JArray.Parse(data);

                        for (int bs = 0; bs < ja.Count; bs++)
                        {
                            // Only the input is lowercased; stored pinyin values are compared
                            // exactly, so they must already be lowercase. An entry without a
                            // "pinyin" field throws here, and the catch then returns the input.
                            if (ja[bs]["pinyin"].ToString().Equals(pinyin.ToLower()))
                            {
                                name = ja[bs]["name"].ToString();
                                break;
                            }
                        }
                    }
                }
                catch { }
            }
            return name;
        }

        /// <summary>
        /// Name
        /// </summary>
        /// <param name="name"></param>
        /// <returns>pinyin</returns>
        public static string PlaceNamePinYin(string name)
        {

            if (1 == 1)
            {
                try
                {

                    if (File.Exists("PlaceSupportLibrary.txt"))
                    {
                        var data = File.ReadAllText("PlaceSupportLibrary.txt", Encoding.Default);

                        //将JSON数据解析
                        JArray ja = JArray.Parse(data);

                        for (int bs = 0; bs < ja.Count; bs++)
                        {
                            // Names are matched exactly and case-sensitively; on a hit the
                            // parameter itself is overwritten with the pinyin and returned.
                            if (ja[bs]["name"].ToString().Equals(name))
                            {
                                name = ja[bs]["pinyin"].ToString();
                                break;
                            }
                        }
                    }
                }
                catch { }
            }
            return name;
        }
    }
}

/*
 * Chooses a configuration key for the no-word wait time from a client type, lets the
 * SessionFilter_AppType filter decide between that key and the PC one, and reads the integer for
 * that key from configuration.
 */
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 系统设置选项
    /// ModSystemSettingInfo
    /// </summary>
    public partial class ModSystemSettingInfo
    {








        /// <summary>
        /// 根据类型获取忽略无词推广延迟时间
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int Get_IgnoreNoWordDelayTimeByType(int type)
        {
            string name = "";

            switch (type)
            {
                case 2:
                    name = "ignoreNoWordDelayTime_APP";
                    break;

                case 3:
                    name = "ignoreNoWordDelayTime_Wechat";
                    break;

                case 4:
                    name = "ignoreNoWordDelayTime_WAP";
                    break;

                case 5:
                    name = "ignoreNoWordDelayTime_WAP_NonKeyWord";
                    break;
                default:
                    break;
            }

            // Example: with the filter "2,4" and type 3, the text holds neither "-1" nor "3", so
            // the key becomes ignoreNoWordDelayTime_PC, while type 4 keeps the WAP key; Contains
            // tests substrings, so type 2 also matches "12", and an empty or null filter always
            // gives the PC key.
            bool isAppType = String.IsNullOrWhiteSpace(SessionFilter_AppType);

            if (isAppType == false && (SessionFilter_AppType.Contains("-1") || SessionFilter_AppType.Contains(type.ToString())))
            {
            }
            else
            {
                name = "ignoreNoWordDelayTime_PC";
            }

            // The name stays empty only for a type outside 2 to 5 whose filter contains "-1" or
            // that number, such as type 1 with "-1"; then 0 is returned without reading
            // configuration.
            if (StringUtil.IsEmpty(name))
            {
                return 0;
            }
            else
            {
                Codes.Common.Log.Add($"此消息来自开启访客保护开关的App类型：【{SessionFilter_AppType}】读取忽略无词推广的等待时间设置项：【{name}】");
            }

            int rtn = ConfigUtilZoos.GetIntByKey(name);

            return rtn;
        }









    }
}

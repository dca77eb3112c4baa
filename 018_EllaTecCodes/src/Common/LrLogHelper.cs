/*
 * Reflection helpers that turn an object's public properties into readable text. They use only
 * properties carrying a DescriptionAttribute, labelling each value with its description. One
 * method formats a whole instance, one looks up a single property by case-insensitive name, and
 * one compares two instances and lists only the changed properties as old→new. DateTime values are
 * reformatted with BelnoRix.ToDateTime and ToDateTimeFormat_YMDHMS_String. Exceptions are rethrown
 * to the caller rather than swallowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 日志帮助类
    /// </summary>
    public class LrLogHelper
    {
        /// <summary>
        /// 实例属性描述与值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetInstanceDescriptionAndValue<T>(T t, string splitStr) where T : class
        {

            string msg = "";
            try
            {
                //字段的描述
                List<string> properDesps = new List<string>();
                //枚举实例t
                Type type = t.GetType();
                // Reflection does not guarantee that properties are returned in declaration order,
                // so the order of entries in the output text can differ from the source layout.
                PropertyInfo[] fis = type.GetProperties();
                foreach (var fi in fis)
                {
                    var desp = "";
                    //获取字段的描述
                    Object[] arrObj = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    // Only the first DescriptionAttribute on a property is used.
                    if (arrObj.Length > 0)
                    {
                        DescriptionAttribute desc = arrObj[0] as DescriptionAttribute;
                        desp = desc.Description;
                    }

                    // Properties with no description or an empty description are skipped, so
                    // undecorated properties never appear in the output.
                    if (desp.IsEmpty())
                        continue;

                    var value = fi.GetValue(t, null);

                    // Only DateTime values are reformatted. A null value formats as empty text, so
                    // a property described as "Name" with a null value yields "Name：". With the
                    // value "Tom" it yields "Name：Tom".
                    if (value != null && value.GetType() == typeof(DateTime))
                        value = BelnoRix.ToDateTime(value).ToDateTimeFormat_YMDHMS_String();

                    properDesps.Add(string.Format("{0}：{1}", desp, value));
                }

                msg = properDesps.ToListString(splitStr);
            }
            catch (Exception e)
            {
                throw e;
            }

            return msg;

        }

        /// <summary>
        /// 获取属性描述及属性值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <param name="name">属性名称</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<string, object> GetPropertyDescriptionAndValue<T>(T t, string name) where T : class
        {
            // These are declared outside the loop, so when no property matches the name, the
            // result is ("", null).
            string desp = "";
            object value = null;

            try
            {
                //字段的描述
                List<string> properDesps = new List<string>();
                //枚举实例t
                Type type = t.GetType();
                PropertyInfo[] fis = type.GetProperties();
                foreach (var fi in fis)
                {
                    // Both names are lowered before comparing, so "userName" matches a property
                    // named "UserName".
                    if (fi.Name.ToLower() != name.ToLower())
                        continue;

                    //获取字段的描述
                    Object[] arrObj = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (arrObj.Length > 0)
                    {
                        DescriptionAttribute desc = arrObj[0] as DescriptionAttribute;
                        desp = desc.Description;
                    }

                    // A matching property without a description leaves value null, so the caller
                    // gets the same ("", null) as for a name that was not found.
                    if (desp.IsEmpty())
                        continue;

                    // The loop does not break, so if several properties match, the values from the
                    // last one are returned.
                    value = fi.GetValue(t, null);
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return new Tuple<string, object>(desp, value);
        }

        /// <summary>
        /// 实例属性描述与值，不同值变动
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tOld"></param>
        /// <param name="tNew"></param>
        /// <param name="splitStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetDifferentDescriptionAndValue<T>(T tOld, T tNew, string splitStr) where T : class
        {
            List<string> properDesps = new List<string>();

            try
            {
                //枚举实例t
                Type type = tNew.GetType();
                PropertyInfo[] fis = type.GetProperties();
                foreach (var fi in fis)
                {
                    var desp = "";
                    //获取字段的描述
                    Object[] arrObj = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (arrObj.Length > 0)
                    {
                        DescriptionAttribute desc = arrObj[0] as DescriptionAttribute;
                        desp = desc.Description;
                    }

                    if (desp.IsEmpty())
                        continue;

                    var valueOld = fi.GetValue(tOld, null);
                    var valueNew = fi.GetValue(tNew, null);

                    // Values are compared by their string form, so values whose text is equal
                    // count as unchanged. For example, an old value of "A" and a new value of "B"
                    // under the description "Status" give "Status：A→B".
                    if (valueOld.ToObjectString() != valueNew.ToObjectString())//比较内容是否有更改
                    {
                        // Only the new value's type is checked, but both sides are converted, so
                        // the two dates print in the same format.
                        if (valueNew != null && valueNew.GetType() == typeof(DateTime))
                        {
                            valueOld = BelnoRix.ToDateTime(valueOld).ToDateTimeFormat_YMDHMS_String();
                            valueNew = BelnoRix.ToDateTime(valueNew).ToDateTimeFormat_YMDHMS_String();
                        }

                        properDesps.Add(string.Format("{0}：{1}→{2}", desp, valueOld, valueNew));
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return properDesps.ToListString(splitStr);
        }
    }
}

/*
 * Builds canned server replies for tests. Six static tables each pair three IDs with a data string
 * and are filled once, on first use. A second method then picks a random replacement entry from
 * one table and wraps it in a JSON object. HuaShu types 4, 5 and 6 read the A tables, types 1, 2
 * and 3 read the B tables, and the change kind (1 to 3) selects the table within a group. Every
 * ID, data string and JSON key comes from GetString by numeric id. Exceptions are swallowed, so a
 * failed reply comes back as an empty string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.TestDatas
{
    public partial class TestRobotServerResultData
    {
        /*
         * 花树类型4、5、6用，第1类环节数据，Key――HuanJieDataID value――环节数据字符串
         */
        private static Dictionary<String, String> huanJieDatasA_Kind1;
        /*
         * 花树类型4、5、6用，第2类环节数据，Key――HuanJieDataID value――环节数据字符串
         */
        private static Dictionary<String, String> huanJieDatasA_Kind2;
        /*
         * 花树类型4、5、6用，第3类环节数据，Key――HuanJieDataID value――环节数据字符串
         */
        private static Dictionary<String, String> huanJieDatasA_Kind3;
        /*
         * 花树类型4、5、6用，可选择的第1类环节ID
         */
        private static List<String> huanJieIDsA_Kind1;
        /*
         * 花树类型4、5、6用，可选择的第2类环节ID
         */
        private static List<String> huanJieIDsA_Kind2;
        /*
         * 花树类型4、5、6用，可选择的第3类环节ID
         */
        private static List<String> huanJieIDsA_Kind3;
        /*
         * 花树类型1、2、3用，第1类环节数据，Key――HuanJieDataID value――环节数据字符串
         */
        private static Dictionary<String, String> huanJieDatasB_Kind1;
        /*
         * 花树类型1、2、3用，第2类环节数据，Key――HuanJieDataID value――环节数据字符串
         */
        private static Dictionary<String, String> huanJieDatasB_Kind2;
        /*
         * 花树类型1、2、3用，第3类环节数据，Key――HuanJieDataID value――环节数据字符串
         */
        private static Dictionary<String, String> huanJieDatasB_Kind3;
        /*
         * 花树类型1、2、3用，可选择的第1类环节ID
         */
        private static List<String> huanJieIDsB_Kind1;
        /*
         * 花树类型1、2、3用，可选择的第2类环节ID
         */
        private static List<String> huanJieIDsB_Kind2;
        /*
         * 花树类型1、2、3用，可选择的第3类环节ID
         */
        private static List<String> huanJieIDsB_Kind3;

        /// <summary>
        /// Resolves a numeric id to text by calling
        /// gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo and casting the object it returns to
        /// String; a non-string return makes the cast throw InvalidCastException, which the callers
        /// here absorb in their catch blocks.
        /// </summary>
        private static String GetString(int id)
        {
            return (String)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CreateTestHuanJieData()
        {
            // Nothing below assigns result, so the method returns false whether or not the tables
            // were filled; the only caller shown ignores the return value.
            bool result = false;
            try
            {
                // Each of the six tables is filled inside its own try block, so an exception while
                // filling one leaves that table partly or wholly empty without stopping the tables
                // after it.
                try
                {
                    // The containers are static and created lazily here, so they persist across
                    // calls and every caller shares the same instances.
                    if (huanJieDatasA_Kind1 == null)
                    {
                        huanJieDatasA_Kind1 = new Dictionary<String, String>();
                    }
                    if (huanJieIDsA_Kind1 == null)
                    {
                        huanJieIDsA_Kind1 = new List<String>();
                    }
                    // The Count == 0 guard makes filling happen once: a second call finds three
                    // entries and adds nothing, which also keeps Dictionary.Add from throwing on
                    // keys that are already present.
                    if (huanJieDatasA_Kind1.Count == 0)
                    {
                        String id1 = GetString(49792);
                        String id2 = GetString(49878);
                        String id3 = GetString(49964);
                        String data1 = GetString(50050);
                        String data2 = GetString(52066);
                        String data3 = GetString(54082);
                        // Each ID goes into the list in the same step as into the dictionary, so
                        // the list of selectable IDs matches the dictionary's keys.
                        huanJieIDsA_Kind1.Add(id1);
                        huanJieIDsA_Kind1.Add(id2);
                        huanJieIDsA_Kind1.Add(id3);
                        // If two fetched IDs are equal, the second Add throws and the catch
                        // swallows it; the list keeps all three IDs while the dictionary holds
                        // fewer, and Count is no longer zero, so the table is never refilled.
                        huanJieDatasA_Kind1.Add(id1, data1);
                        huanJieDatasA_Kind1.Add(id2, data2);
                        huanJieDatasA_Kind1.Add(id3, data3);
                    }
                }
                catch
                {
                }
                // Kind 2 of the A tables (HuaShu types 4 to 6), filled by the same once-only
                // pattern.
                try
                {
                    if (huanJieDatasA_Kind2 == null)
                    {
                        huanJieDatasA_Kind2 = new Dictionary<String, String>();
                    }
                    if (huanJieIDsA_Kind2 == null)
                    {
                        huanJieIDsA_Kind2 = new List<String>();
                    }
                    if (huanJieDatasA_Kind2.Count == 0)
                    {
                        String id1 = GetString(56098);
                        String id2 = GetString(56184);
                        String id3 = GetString(56270);
                        String data1 = GetString(56356);
                        String data2 = GetString(58372);
                        String data3 = GetString(60388);
                        huanJieIDsA_Kind2.Add(id1);
                        huanJieIDsA_Kind2.Add(id2);
                        huanJieIDsA_Kind2.Add(id3);
                        huanJieDatasA_Kind2.Add(id1, data1);
                        huanJieDatasA_Kind2.Add(id2, data2);
                        huanJieDatasA_Kind2.Add(id3, data3);
                    }
                }
                catch
                {
                }
                // Kind 3 of the A tables, same pattern.
                try
                {
                    if (huanJieDatasA_Kind3 == null)
                    {
                        huanJieDatasA_Kind3 = new Dictionary<String, String>();
                    }
                    if (huanJieIDsA_Kind3 == null)
                    {
                        huanJieIDsA_Kind3 = new List<String>();
                    }
                    if (huanJieDatasA_Kind3.Count == 0)
                    {
                        String id1 = GetString(62404);
                        String id2 = GetString(62490);
                        String id3 = GetString(62576);
                        String data1 = GetString(62662);
                        String data2 = GetString(64698);
                        String data3 = GetString(66734);
                        huanJieIDsA_Kind3.Add(id1);
                        huanJieIDsA_Kind3.Add(id2);
                        huanJieIDsA_Kind3.Add(id3);
                        huanJieDatasA_Kind3.Add(id1, data1);
                        huanJieDatasA_Kind3.Add(id2, data2);
                        huanJieDatasA_Kind3.Add(id3, data3);
                    }
                }
                catch
                {
                }
                // Kind 1 of the B tables (HuaShu types 1 to 3), same pattern.
                try
                {
                    if (huanJieDatasB_Kind1 == null)
                    {
                        huanJieDatasB_Kind1 = new Dictionary<String, String>();
                    }
                    if (huanJieIDsB_Kind1 == null)
                    {
                        huanJieIDsB_Kind1 = new List<String>();
                    }
                    if (huanJieDatasB_Kind1.Count == 0)
                    {
                        String id1 = GetString(68770);
                        String id2 = GetString(68862);
                        String id3 = GetString(68954);
                        String data1 = GetString(69046);
                        String data2 = GetString(71082);
                        String data3 = GetString(73118);
                        huanJieIDsB_Kind1.Add(id1);
                        huanJieIDsB_Kind1.Add(id2);
                        huanJieIDsB_Kind1.Add(id3);
                        huanJieDatasB_Kind1.Add(id1, data1);
                        huanJieDatasB_Kind1.Add(id2, data2);
                        huanJieDatasB_Kind1.Add(id3, data3);
                    }
                }
                catch
                {
                }
                // Kind 2 of the B tables, same pattern.
                try
                {
                    if (huanJieDatasB_Kind2 == null)
                    {
                        huanJieDatasB_Kind2 = new Dictionary<String, String>();
                    }
                    if (huanJieIDsB_Kind2 == null)
                    {
                        huanJieIDsB_Kind2 = new List<String>();
                    }
                    if (huanJieDatasB_Kind2.Count == 0)
                    {
                        String id1 = GetString(75154);
                        String id2 = GetString(75246);
                        String id3 = GetString(75338);
                        String data1 = GetString(75430);
                        String data2 = GetString(77466);
                        String data3 = GetString(79502);
                        huanJieIDsB_Kind2.Add(id1);
                        huanJieIDsB_Kind2.Add(id2);
                        huanJieIDsB_Kind2.Add(id3);
                        huanJieDatasB_Kind2.Add(id1, data1);
                        huanJieDatasB_Kind2.Add(id2, data2);
                        huanJieDatasB_Kind2.Add(id3, data3);
                    }
                }
                catch
                {
                }
                // Kind 3 of the B tables, same pattern.
                try
                {
                    if (huanJieDatasB_Kind3 == null)
                    {
                        huanJieDatasB_Kind3 = new Dictionary<String, String>();
                    }
                    if (huanJieIDsB_Kind3 == null)
                    {
                        huanJieIDsB_Kind3 = new List<String>();
                    }
                    if (huanJieDatasB_Kind3.Count == 0)
                    {
                        String id1 = GetString(81538);
                        String id2 = GetString(81630);
                        String id3 = GetString(81722);
                        String data1 = GetString(81814);
                        String data2 = GetString(83870);
                        String data3 = GetString(85926);
                        huanJieIDsB_Kind3.Add(id1);
                        huanJieIDsB_Kind3.Add(id2);
                        huanJieIDsB_Kind3.Add(id3);
                        huanJieDatasB_Kind3.Add(id1, data1);
                        huanJieDatasB_Kind3.Add(id2, data2);
                        huanJieDatasB_Kind3.Add(id3, data3);
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
            // Reached even after a swallowed exception, so returning here says nothing about which
            // tables were filled.
            return result;
        }

        /*
         * 按环节类型，随机选择另一个同类环节替换当前环节，返回结果JSON字符串
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CreateTestRobotServerResultData_ForChangeHuaShuBySingleHuanJie(int currentHuaShuType, string currentHuaShuDataID, int changeHuanJieKind, string currentHuanJieDataID)
        {
            // The empty string is the failure result: any exception below skips the assignment at
            // the end and leaves this value.
            String result = string.Empty;
            try
            {
                // Ensures the tables exist before any lookup; after the first call this adds
                // nothing because of the Count guards.
                CreateTestHuanJieData();
                JObject resultObject = new JObject();
                // Every reply that succeeds starts with these four fields; the first two carry
                // true and an empty string regardless of which entry is chosen, and the next two
                // echo the caller's type and ID.
                resultObject.Add(GetString(9620), true);
                resultObject.Add(GetString(12008), string.Empty);
                resultObject.Add(GetString(87982), currentHuaShuType);
                resultObject.Add(GetString(88006), currentHuaShuDataID);
                // Any type outside 1 to 6 skips both table groups and takes the else branch, which
                // echoes the current ID with an empty array.
                if (currentHuaShuType == 4 || currentHuaShuType == 5 || currentHuaShuType == 6)
                {
                    String huanJieDataID = string.Empty;
                    JArray huanJieData = null;
                    if (changeHuanJieKind == 1)
                    {
                        // Dropping the current ID gives a different entry whenever one exists. For
                        // example, with three IDs of which the current one is a member, two
                        // candidates remain; if the current ID is not in the list, all three are
                        // candidates.
                        List<String> ids = huanJieIDsA_Kind1.Where(r => r != currentHuanJieDataID).ToList();
                        // The range returned by GetRandom is not shown here, so the next check
                        // sends any index outside 0 to Count-1 to 0. With an empty ids list (a
                        // table that failed to fill), ids[0] still throws
                        // ArgumentOutOfRangeException and the method returns an empty string.
                        int index = CheckDataUtil.GetRandom(0, ids.Count);
                        if (index < 0 || index >= ids.Count)
                        {
                            index = 0;
                        }
                        huanJieDataID = ids[index];
                        // A key missing from the dictionary throws KeyNotFoundException, which
                        // ends in the empty-string result. The return of Check_JArray is cast to
                        // JArray, so a null passes on to the fallback check below while a value of
                        // another type makes the cast throw.
                        huanJieData = (JArray)CheckDataUtil.Check_JArray(huanJieDatasA_Kind1[huanJieDataID]);
                    }
                    else if (changeHuanJieKind == 2)
                    {
                        List<String> ids = huanJieIDsA_Kind2.Where(r => r != currentHuanJieDataID).ToList();
                        int index = CheckDataUtil.GetRandom(0, ids.Count);
                        if (index < 0 || index >= ids.Count)
                        {
                            index = 0;
                        }
                        huanJieDataID = ids[index];
                        huanJieData = (JArray)CheckDataUtil.Check_JArray(huanJieDatasA_Kind2[huanJieDataID]);
                    }
                    else if (changeHuanJieKind == 3)
                    {
                        List<String> ids = huanJieIDsA_Kind3.Where(r => r != currentHuanJieDataID).ToList();
                        int index = CheckDataUtil.GetRandom(0, ids.Count);
                        if (index < 0 || index >= ids.Count)
                        {
                            index = 0;
                        }
                        huanJieDataID = ids[index];
                        huanJieData = (JArray)CheckDataUtil.Check_JArray(huanJieDatasA_Kind3[huanJieDataID]);
                    }
                    // A changeHuanJieKind other than 1, 2 or 3 leaves the ID empty, and a null or
                    // empty array also lands here; the reply then repeats the current ID with an
                    // empty array instead of failing.
                    if (string.IsNullOrEmpty(huanJieDataID) || huanJieData == null || huanJieData.Count == 0)
                    {
                        huanJieDataID = currentHuanJieDataID;
                        huanJieData = new JArray();
                    }
                    // Both type groups and the else branch write the same two keys, so the reply
                    // has one shape whatever the type.
                    resultObject.Add(GetString(88034), huanJieDataID);
                    resultObject.Add(GetString(88064), huanJieData);
                }
                else if (currentHuaShuType == 1 || currentHuaShuType == 2 || currentHuaShuType == 3)
                {
                    // Mirror of the branch above, reading the B tables; a change to the selection
                    // logic has to be made in both branches.
                    String huanJieDataID = string.Empty;
                    JArray huanJieData = null;
                    if (changeHuanJieKind == 1)
                    {
                        // Same exclusion, index clamping and lookup as the A branch, on the B kind
                        // 1 table.
                        List<String> ids = huanJieIDsB_Kind1.Where(r => r != currentHuanJieDataID).ToList();
                        int index = CheckDataUtil.GetRandom(0, ids.Count);
                        if (index < 0 || index >= ids.Count)
                        {
                            index = 0;
                        }
                        huanJieDataID = ids[index];
                        huanJieData = (JArray)CheckDataUtil.Check_JArray(huanJieDatasB_Kind1[huanJieDataID]);
                    }
                    else if (changeHuanJieKind == 2)
                    {
                        List<String> ids = huanJieIDsB_Kind2.Where(r => r != currentHuanJieDataID).ToList();
                        int index = CheckDataUtil.GetRandom(0, ids.Count);
                        if (index < 0 || index >= ids.Count)
                        {
                            index = 0;
                        }
                        huanJieDataID = ids[index];
                        huanJieData = (JArray)CheckDataUtil.Check_JArray(huanJieDatasB_Kind2[huanJieDataID]);
                    }
                    else if (changeHuanJieKind == 3)
                    {
                        List<String> ids = huanJieIDsB_Kind3.Where(r => r != currentHuanJieDataID).ToList();
                        int index = CheckDataUtil.GetRandom(0, ids.Count);
                        if (index < 0 || index >= ids.Count)
                        {
                            index = 0;
                        }
                        huanJieDataID = ids[index];
                        huanJieData = (JArray)CheckDataUtil.Check_JArray(huanJieDatasB_Kind3[huanJieDataID]);
                    }
                    // Same fallback as the A branch: an unknown kind, a null array or an empty
                    // array echoes the current ID with an empty array.
                    if (string.IsNullOrEmpty(huanJieDataID) || huanJieData == null || huanJieData.Count == 0)
                    {
                        huanJieDataID = currentHuanJieDataID;
                        huanJieData = new JArray();
                    }
                    resultObject.Add(GetString(88034), huanJieDataID);
                    resultObject.Add(GetString(88064), huanJieData);
                }
                else
                {
                    // Unknown HuaShu types read no table, so no random choice or lookup can throw
                    // on this path.
                    resultObject.Add(GetString(88034), currentHuanJieDataID);
                    resultObject.Add(GetString(88064), new JArray());
                }
                // Formatting.None serializes the object as compact single-line JSON, with fields
                // in the order they were added.
                result = resultObject.ToString(Formatting.None);
            }
            catch
            {
            }
            // Returns either the full JSON reply or the empty string left from the start when
            // anything above threw.
            return result;
        }
    }
}

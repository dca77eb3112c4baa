/*
 * Builds response strings with state, msg and data fields for callers to return as JSON.
 * JsonResult builds a JObject directly. The other methods serialize an anonymous object that holds
 * quoted placeholders such as "#1#" through JsonConvert with PublicData.JsonSetting1, then splice
 * in caller-supplied raw JSON text by string replacement, so the result is valid JSON only when
 * that text already is. The methods are static and share no state.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenteTo.Common
{
    public class OutRet
    {
        /// <summary>
        /// JSon结果
        /// </summary>
        /// <returns></returns>
        public static string JsonResult(string state, JToken data, string msg = "")
        {
            //返回json对象
            JObject ret = new JObject();
            // state must not be null, since ToString is called on it and would throw a
            // NullReferenceException; msg defaults to an empty string.
            ret.Add("state", state.ToString());
            ret.Add("msg", msg);
            ret.Add("data", data);
            // Formatting.None gives one unindented line, e.g. {"state":"1","msg":"","data":[1,2]}.
            string jSon = ret.ToString(Formatting.None);

            return jSon;
        }
        /// <summary>
        /// JSon结果
        /// </summary>
        /// <returns></returns>
        public static string JsonResultData(string state, string data, String msg, long totalNum = 0, int currPageIndex = 0, int currPageSize = 0)
        {
            // Serializing this emits "data":"#1#", which is then swapped for the raw data text;
            // totalNum and the page values come out as plain numbers.
            var tempObj = new
            {
                state = state.ToString(),
                msg = msg,
                data = "#1#",
                totalNum,
                currPageIndex,
                currPageSize
            };
            string tempMobj = JsonConvert.SerializeObject(tempObj, PublicData.JsonSetting1);
            // The surrounding quotes are replaced along with the placeholder so data lands as
            // JSON, not a string: data "[{\"id\":1}]" gives "data":[{"id":1}].
            tempMobj = tempMobj.Replace("\"#1#\"", data);
            // When data was itself a quoted string like "\"[{...}]\"", this and the next line drop
            // the quotes around the array, the closing one only where totalNum directly follows.
            tempMobj = tempMobj.Replace("data\":\"[", "data\":[");
            tempMobj = tempMobj.Replace("}]\",\"totalNum", "}],\"totalNum");
            return tempMobj;
        }
        public static string JsonResultDataGetHistoryMsgAPI(string state, string data, String msg, long totalNum = 0, int currPageIndex = 0, int currPageSize = 0)
        {
            var tempObj = new
            {
                state = state.ToString(),
                msg = msg,
                data = "#1#",
                totalNum,
                currPageIndex,
                currPageSize
            };
            string tempMobj = JsonConvert.SerializeObject(tempObj, PublicData.JsonSetting1);
            tempMobj = tempMobj.Replace("\"#1#\"", data);
            tempMobj = tempMobj.Replace("data\":\"[", "data\":[");
            tempMobj = tempMobj.Replace("}]\",\"totalNum", "}],\"totalNum");
            // This step strips the key and opening quote of a string-valued data, leaving its
            // contents inline in the object; the next line turns each pair of adjacent quotes into
            // one.
            tempMobj = tempMobj.Replace("\"data\":\"", "");
            tempMobj = tempMobj.Replace("\"\"","\"");
            return tempMobj;
        }

        /// <summary>
        /// 微博统计数据返回
        /// </summary>
        /// <param name="state"></param>
        /// <param name="dataEvent"></param>
        /// <param name="dataType"></param>
        /// <param name="dataFensiTypes"></param>
        /// <param name="msg"></param>
        /// <param name="totalNum"></param>
        /// <param name="currPageIndex"></param>
        /// <param name="currPageSize"></param>
        /// <returns></returns>
        public static string JsonResultDataForDaily(string state, string dataEvent, string dataType,string dataFensiTypes, String msg, long totalNum = 0, int currPageIndex = 0, int currPageSize = 0)
        {
            // Placeholders "#1#" to "#3#" mark dataEvent, dataType and dataFensiTypes, each
            // replaced below by its own raw JSON text.
            var tempObj = new
            {
                state = state.ToString(),
                msg = msg,
                dataEvent = "#1#",
                dataType = "#2#",
                dataFensiTypes = "#3#",
                totalNum,
                currPageIndex,
                currPageSize
            };
            string tempMobj = JsonConvert.SerializeObject(tempObj, PublicData.JsonSetting1);
            tempMobj = tempMobj.Replace("\"#1#\"", dataEvent);
            tempMobj = tempMobj.Replace("\"#2#\"", dataType);
            tempMobj = tempMobj.Replace("\"#3#\"", dataFensiTypes);
            tempMobj = tempMobj.Replace("data\":\"[", "data\":[");
            tempMobj = tempMobj.Replace("}]\",\"totalNum", "}],\"totalNum");
            return tempMobj;
        }

        public static string JsonResultDataForStatistics(string state, string dataStatistics, string dataDate,string dataTotal, String msg, long totalNum = 0, int currPageIndex = 0, int currPageSize = 0)
        {
            // dataTotal comes first but uses "#3#"; the replacements below match by placeholder
            // number, not by position.
            var tempObj = new
            {
                state = state.ToString(),
                msg = msg,
                dataTotal = "#3#",
                dataStatistics = "#1#",
                dataDate = "#2#",
                totalNum,
                currPageIndex,
                currPageSize
            };
            string tempMobj = JsonConvert.SerializeObject(tempObj, PublicData.JsonSetting1);
            tempMobj = tempMobj.Replace("\"#1#\"", dataStatistics);
            tempMobj = tempMobj.Replace("\"#2#\"", dataDate);
            tempMobj = tempMobj.Replace("\"#3#\"", dataTotal);
            tempMobj = tempMobj.Replace("data\":\"[", "data\":[");
            tempMobj = tempMobj.Replace("}]\",\"totalNum", "}],\"totalNum");
            return tempMobj;
        }


    }
}

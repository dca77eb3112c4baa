/*
 * Uploads a JSON record to an HTTP endpoint and tests or extracts text against a fixed series of
 * regular-expression patterns. PostData serializes the token once and posts it. It counts the
 * upload as done only when the reply parses to a JSON object whose success flag is true, and it
 * retries once after a pause. GetPp and GetPpContent use the same pattern order for each type, so
 * a text GetPp accepts yields the match of that same pattern from GetPpContent. Those three
 * methods catch errors rather than throw them.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using Dapper;
using System.Threading;
using System.Data.SQLite;
using System.Windows.Forms;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        private static bool PostData(object record,JToken data)
        {
            bool e=false;

            try
            {
                string id=data.Value<string>("T9E802B32");
                // retry is 0 on the first attempt and 1 on the only retry, and the loop exits
                // after the second attempt whatever its result.
                int retry=0;

                // eZlvE7mBGb7gD2ouBFxb stands nowhere: string url=(string)eZlvE7mBGb7gD2ouBFxb();
                string url=null;
                // The body is serialized once, outside the loop, so the retry sends exactly the
                // same body.
                string formData=JsonConvert.SerializeObject(data,Formatting.None);

                while(true)
                {
                    // The retry flag only changes the log text, which marks the second attempt.
                    WriteLog(string.Concat(new string[]{(string)yBrpwnml2J0sWctKX6Pg(196098),retry==0?"":(string)yBrpwnml2J0sWctKX6Pg(196112),(string)yBrpwnml2J0sWctKX6Pg(196122),id,(string)yBrpwnml2J0sWctKX6Pg(196130),url,(string)yBrpwnml2J0sWctKX6Pg(196148),formData}));

                    // A fresh cookie container on each attempt means no cookies carry over from
                    // the first attempt to the retry.
                    string result=(string)SendHttpPost(url,formData,new CookieContainer(),30000);

                    JObject returnObject=null;

                    if(!string.IsNullOrEmpty(result))
                    {
                        // A reply that is not valid JSON throws here, which skips the retry and
                        // lands in the catch, so PostData returns false.
                        returnObject=JObject.Parse(result);
                    }

                    // An empty reply or a false or missing success flag counts as a failed
                    // attempt.
                    if(returnObject!=null&&returnObject.Value<bool>("success"))
                    {
                        WriteLog(string.Concat((string)yBrpwnml2J0sWctKX6Pg(196174),id,(string)yBrpwnml2J0sWctKX6Pg(96092),result));

                        // The record is updated only after the endpoint confirms, so a failed
                        // upload leaves it unmarked for a later attempt.
                        // gPB9B1mWdD1XrMNn8CnG stands nowhere: gPB9B1mWdD1XrMNn8CnG(record,Qgaq2ZmBukAXh1joLSXC());

                        // ltSpxFmWQDJDU7UaSP1E stands nowhere: ltSpxFmWQDJDU7UaSP1E(record,0);

                        e=true;
                        break;
                    }

                    WriteLog(string.Concat((string)yBrpwnml2J0sWctKX6Pg(196174),id,(string)yBrpwnml2J0sWctKX6Pg(96092),result));

                    // Stop after a failed retry; after the first failure, wait 500 ms and go round
                    // once more.
                    if(retry!=0)
                    {
                        break;
                    }

                    retry=1;
                    Thread.Sleep(500);
                }

            }
            catch(Exception ex)
            {
                // Any exception, including a parse failure of the reply, is logged and leaves the
                // result false.
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex,(string)yBrpwnml2J0sWctKX6Pg(196196));
            }

            return e;

        }
        /// <summary>
        /// Type 1 checks a single pattern, and type 2 tries its patterns in order and stops at the
        /// first that matches. Any other type returns false. A null text makes Regex throw, and the
        /// empty catch turns that into false.
        /// </summary>
        public static bool GetPp(int type,string text)
        {
            bool result=false;

            try
            {

                if(type==1)
                {
                    result=Regex.IsMatch(text,_cacheValue2);
                }

                if(type==2)
                {
                    result=Regex.IsMatch(text,_cacheValue4);

                    if(result==false)
                    {
                        result=Regex.IsMatch(text,_cacheValue5);
                    }

                    if(result==false)
                    {
                        result=Regex.IsMatch(text,_cacheValue6);
                    }

                    if(result==false)
                    {
                        result=Regex.IsMatch(text,_cacheValue7);
                    }

                    if(result==false)
                    {
                        result=Regex.IsMatch(text,_cacheValue8);
                    }

                    if(result==false)
                    {
                        result=Regex.IsMatch(text,_cacheValue10);
                    }
                }

            }
            catch(Exception ex)
            {
            }

            return result;


        }

        /// <summary>
        /// Returns the first match of the first pattern that matches anywhere in the text, trying
        /// the patterns in the order GetPp uses. It returns an empty string when nothing matches,
        /// when the type is not 1 or 2, or when an exception is swallowed. Each fallback to the
        /// next pattern is logged.
        /// </summary>
        public static string GetPpContent(int type,string text)
        {
            WriteLog(string.Concat(yBrpwnml2J0sWctKX6Pg(196242),type,text));

            string result="";

            try
            {

                MatchCollection mc=null;

                if(type==1)
                {
                    mc=Regex.Matches(text,_cacheValue2);

                    if(mc.Count>0)
                    {
                        result=mc[0].Value;
                        WriteLog(string.Concat(yBrpwnml2J0sWctKX6Pg(196306),result));
                    }
                }

                if(type==2)
                {
                    mc=Regex.Matches(text,_cacheValue4);

                    if(mc.Count==0)
                    {
                        WriteLog(yBrpwnml2J0sWctKX6Pg(196328));
                        mc=Regex.Matches(text,_cacheValue5);
                    }

                    if(mc.Count==0)
                    {
                        WriteLog(yBrpwnml2J0sWctKX6Pg(196360));
                        mc=Regex.Matches(text,_cacheValue6);
                    }

                    if(mc.Count==0)
                    {
                        WriteLog(yBrpwnml2J0sWctKX6Pg(196390));
                        mc=Regex.Matches(text,_cacheValue7);
                    }

                    if(mc.Count==0)
                    {
                        WriteLog(yBrpwnml2J0sWctKX6Pg(196422));
                        mc=Regex.Matches(text,_cacheValue8);
                    }

                    if(mc.Count==0)
                    {
                        WriteLog(yBrpwnml2J0sWctKX6Pg(196452));
                        mc=Regex.Matches(text,_cacheValue10);
                    }

                    // mc holds the matches of the first pattern that matched, or of the last
                    // pattern when none did.
                    if(mc.Count>0)
                    {
                        result=mc[0].Value;
                        WriteLog(string.Concat(yBrpwnml2J0sWctKX6Pg(196484),result));
                    }
                    else
                    {
                        WriteLog(yBrpwnml2J0sWctKX6Pg(196502));
                    }
                }

            }
            catch(Exception ex)
            {
            }

            return result;
        }


        /// <summary>
        /// Unlike the methods above, this one lets exceptions such as a null input or a bad pattern
        /// reach the caller. A miss returns string.Empty.
        /// </summary>
        private static string GetFirstMatch(string input,string pattern)
        {
            MatchCollection m=Regex.Matches(input,pattern);

            if(m.Count>0)
            {
                return m[0].Value;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    // Members of frmMain that the keyword pieces call (Keyword.cs, keyword.12.cs) and that are not in the first commit.
    // Written from their names and callers: each asks the robot server under its own name for the site and hands the
    // reply to the page function of the same name; TryCallMethod runs a page function with one text argument.
    public partial class frmMain
    {
        internal void ResponseGetFenZhiList() => AskRobot("ResponseGetFenZhiList", "/Keyword/GetFenZhiList", new JObject());

        internal void ResponseGetNoAnswers(string para) => AskRobot("ResponseGetNoAnswers", "/Keyword/GetNoAnswers", JObject.Parse(para));

        internal void DeleteNoAnswers(string para) => AskRobot("ResponseDeleteNoAnswers", "/Keyword/DeleteNoAnswers", JObject.Parse(para));

        void AskRobot(string callback, string path, JObject request)
        {
            try
            {
                request["siteid"] = PublicData.Instance.InitData.Siteid;
                string reply = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + path, request.ToString(Formatting.None), 30000);
                ExecuteJavascript(callback + "(" + (reply.Length == 0 ? "null" : reply) + ");");
            }
            catch (Exception ex)
            {
                MyDebug.debug(callback, ex);
            }
        }

        internal void TryCallMethod(string method, string arg, string encoding)
        {
            try
            {
                ExecuteJavascript(method + "(" + JsonConvert.SerializeObject(arg) + ");");
            }
            catch (Exception ex)
            {
                MyDebug.debug(method, ex);
            }
        }
    }
}

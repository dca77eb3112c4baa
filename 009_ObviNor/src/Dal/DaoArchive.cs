/*
 * Relays visitor archive reads and updates to a remote archive server. GetArchive and
 * UpdateArchive take a request string and return a JObject reply, and each hands the work to an
 * Http method. That method builds a JSON envelope from the current user, SN and site id in
 * SystemPara, posts it with HttpUtil.HttpPost and checks the reply's sys_result. Each entry point
 * may call its Http method a second time. Exceptions are caught and logged through MyDebug, so
 * callers receive whatever JObject was built up to that point.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using ObviNor.Common;
using ObviNor.Model;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace ObviNor.Dal
{
    /// <summary>
    /// Holds no state of its own; every method is static and reads the server URL and identity
    /// values from SystemPara each time it is called.
    /// </summary>
    public class DaoArchive
    {
        /// <summary>
        /// Replies with errormsg, coloritemlist, operatorslist and operators. coloritemlist and
        /// operatorslist stay empty strings, and operators joins SystemPara.OperatorList with
        /// commas, so [a, b] gives "a,b", or "" when the list is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //获取台账列表
        public static JObject GetArchive(string requestPara)
        {
            JObject ret = new JObject();
            try
            {
                string errormsg = "";
                string operatorslist = "";
                string coloritemList = "";

                //去台账服务器请求台账数据
                HttpGetVisitorArchives(requestPara);

                // errormsg is still empty at this point, so this branch always runs. The first
                // request's result is discarded, and the archive text returned by the second
                // request is what is stored under "errormsg".
                if (string.IsNullOrEmpty(errormsg))
                {
                    errormsg = HttpGetVisitorArchives(requestPara);
                }
                ret.Add("errormsg", errormsg);
                ret.Add("coloritemlist", coloritemList);
                ret.Add("operatorslist", operatorslist);
                ret.Add("operators", SystemPara.OperatorList != null ? string.Join(",", SystemPara.OperatorList.ToArray()) : "");

            }
            catch (Exception ex)
            {
                // After an exception the partly filled ret is returned, so some keys may be
                // missing.
                MyDebug.debug("【DaoArchive】【GetArchive】", ex);
            }


            return ret;
        }

        /// <summary>
        /// Deserializes requestPara, tries the update and retries once if it fails, then replies
        /// with sys_result "1" on success or "0" otherwise. If deserializing throws, ret comes back
        /// empty with no sys_result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //修改台账信息
        public static JObject UpdateArchive(string requestPara)
        {
            JObject ret = new JObject();
            try
            {

                UpdateVisitorArchivesRequest getModel = JsonConvert.DeserializeObject<UpdateVisitorArchivesRequest>(requestPara);


                //去台账服务器请求台账数据
                bool isSucceed = HttpUpdateVisitorArchives(getModel);
                if (isSucceed == false)
                {
                    isSucceed = HttpUpdateVisitorArchives(getModel);

                }

                if (isSucceed)
                {

                    // Nothing assigns this, so a successful reply always carries an empty
                    // visitortype_color_index.
                    string visitortype_color_index = string.Empty;

                    // isSucceed is true inside this branch, so each ternary takes the model value.
                    // The reply reports getModel.id, while the request was sent with
                    // getModel.visitorid.
                    ret.Add("visitor_id", isSucceed ? getModel.id : "");
                    ret.Add("name", isSucceed ? getModel.name : "");
                    ret.Add("remark", isSucceed ? getModel.remark : "");
                    ret.Add("visitortype_color_index", isSucceed ? visitortype_color_index : "");
                    ret.Add("tag", isSucceed ? getModel.tag : "");
                }
                ret.Add("sys_result", isSucceed ? "1" : "0");
            }
            catch (Exception ex)
            {
                MyDebug.debug("【DaoArchive】【UpdateArchive】", ex);
            }

            return ret;
        }

        /// <summary>
        /// Wraps the query in an envelope {nsp, data}, where data is the compact JSON passed
        /// through LrPoint.EnBrariRelsString with "/1.0.0". On sys_result "0" it returns the
        /// reply's data passed through LrPoint.DeBrariRelsString with the site id. Any other
        /// outcome logs and returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 根据访客获取台账数据
        /// </summary>
        public static string HttpGetVisitorArchives(string visitor_id)
        {
            string arhives = string.Empty;
            string errmsg = string.Empty;

            try
            {
                JObject nsps = new JObject();
                nsps.Add("nsp", "/1.0.0");
                JObject senddata = new JObject();
                senddata.Add("name", SystemPara.UserName);
                senddata.Add("sn", SystemPara.SN);
                senddata.Add("siteid", SystemPara.Siteid);
                senddata.Add("visitor_id", visitor_id);
                senddata.Add("sendmethod", "1");
                nsps.Add("data", ObviNor.Common.LrPoint.EnBrariRelsString(senddata.ToString(Newtonsoft.Json.Formatting.None), "/1.0.0"));
                var requestJson1 = nsps.ToString(Newtonsoft.Json.Formatting.None);
                string repdata = ObviNor.Common.HttpUtil.HttpPost(SystemPara.SwtArchivesServerurl + "/1.0.0/visitor/ob_getvisitors", requestJson1);
                if (!string.IsNullOrEmpty(repdata))
                {
                    // JObject.Parse throws on text that is not JSON; the catch logs it and the
                    // method returns an empty string.
                    JObject rep = JObject.Parse(repdata);
                    if (rep != null && rep.ContainsKey("sys_result"))
                    {

                        // Only the exact text "0" counts as success; any other value is logged as
                        // the error.
                        if (rep["sys_result"].ToString() == "0")
                        {
                            arhives = ObviNor.Common.LrPoint.DeBrariRelsString(rep["data"].ToString(), SystemPara.Siteid);
                        }
                        else
                        {
                            errmsg = rep["sys_result"].ToString();
                        }

                    }
                    else
                    {
                        errmsg = "-666-6-服务器返回消息无法识别";
                    }
                }
                else
                {
                    errmsg = "-666-7-未能获得服务器返回消息";
                }

                if (!string.IsNullOrEmpty(errmsg))
                {
                    ObviNor.Common.MyDebug.debug("【DaoArchive】【HttpGetVisitorArchives】" + errmsg);
                }
            }
            catch (Exception ex)
            {
                ObviNor.Common.MyDebug.debug("【DaoArchive】【HttpGetVisitorArchives】", ex);
            }
            return arhives;
        }

        /// <summary>
        /// Sends the edited fields to the same ob_getvisitors endpoint that reads use. Returns true
        /// only when the reply's sys_result is "0"; empty or unparseable replies, other codes and
        /// any exception return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 修改台账
        /// </summary>
        /// <param name="getModel"></param>
        public static bool HttpUpdateVisitorArchives(UpdateVisitorArchivesRequest getModel)
        {
            bool isSucceed = false;
            string errmsg = string.Empty;
            try
            {
                JObject nsps = new JObject();
                nsps.Add("nsp", "/1.0.0");
                JObject senddata = new JObject();
                senddata.Add("sendmethod", "1");
                senddata.Add("name", SystemPara.UserName);
                senddata.Add("sn", SystemPara.SN);
                senddata.Add("siteid", SystemPara.Siteid);
                senddata.Add("visitor_id", getModel.visitorid);
                senddata.Add("realname", getModel.name);
                senddata.Add("mobile", getModel.mobile);
                senddata.Add("wxcode", getModel.wxcode);
                senddata.Add("guishuoperator", getModel.guishuoperator);
                senddata.Add("remark", getModel.remark);
                senddata.Add("qq", getModel.qq);
                senddata.Add("email", getModel.email);
                senddata.Add("tag", getModel.tag);
                senddata.Add("age", getModel.age);
                senddata.Add("address", getModel.address);
                senddata.Add("sex", getModel.sex);

                string visitortype_color_index = "";
                // The visitor type arrives as a colour name and is sent as its colour index. For
                // an entry {colorName "red", colorIndex "2"} and visitortype "red", "2" is sent;
                // no match or an empty list sends "". A null list throws, and the method returns
                // false.
                if (SystemPara.CustomerTypeList.Count > 0)
                {
                    var cctype = SystemPara.CustomerTypeList.Where(s => s.colorName == getModel.visitortype).FirstOrDefault();
                    visitortype_color_index = cctype == null ? "" : SystemPara.CustomerTypeList.Where(s => s.colorName == getModel.visitortype).FirstOrDefault().colorIndex;

                }
                senddata.Add("visitortype", visitortype_color_index);
                senddata.Add("oper", SystemPara.UserName);
                nsps.Add("data", ObviNor.Common.LrPoint.EnBrariRelsString(senddata.ToString(Newtonsoft.Json.Formatting.None), "/1.0.0"));
                var requestJson1 = nsps.ToString(Newtonsoft.Json.Formatting.None);
                string repdata = ObviNor.Common.HttpUtil.HttpPost(SystemPara.SwtArchivesServerurl + "/1.0.0/visitor/ob_getvisitors", requestJson1);
                if (!string.IsNullOrEmpty(repdata))
                {
                    JObject rep = JObject.Parse(repdata);
                    if (rep != null && rep.ContainsKey("sys_result"))
                    {
                        if (rep["sys_result"].ToString() == "0")
                        {
                            isSucceed = true;
                        }
                        else
                        {
                            errmsg = rep["sys_result"].ToString();
                        }

                    }
                    else
                    {
                        errmsg = "-666-6-服务器返回消息无法识别";
                    }
                }
                else
                {
                    errmsg = "-666-7-未能获得服务器返回消息";
                }


                if (!string.IsNullOrEmpty(errmsg))
                {
                    ObviNor.Common.MyDebug.debug("【DaoArchive】【HttpGetVisitorArchives】" + errmsg);
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                ObviNor.Common.MyDebug.debug("【DaoArchive】【HttpUpdateVisitorArchives】", ex);
            }
            return isSucceed;
        }
    }
}

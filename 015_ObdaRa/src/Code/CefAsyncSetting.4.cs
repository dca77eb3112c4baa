using LrException = EllaTec.Codes.Common.LrException;
using EllaTec.Codes;
using ObviNo.Codes.Model;
using System;
using System.Windows.Forms;
using System.Management;
using System.Net.Sockets;
using System.Xml;
using System.Security.Cryptography;
#if(有数据库)
using System.Data.Sql;
using System.Data.SqlClient;
#endif
#if(JSON版本Newtonsoft)
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
#elif (JSON版本LitJson)
#endif

using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System.Web;
namespace ObdaRa.Code
{
    /// <summary>
    /// CEF异步交互控制类
    /// </summary>
    public partial class CefAsyncSetting : JSObject
    {



        #region 访客档案 事件及方法
        /// <summary>
        /// 修改访客档案
        /// </summary>
        /// <param name="jOData"></param>
        public void UpdateCustomerInfo(JObject jOData)
        {
            JObject jBack = new JObject();
            string strMsg = "";
            //注意：所有JS执行C#函数，返回数据时只能返回 字符串，整型，bool，具有标准结构的字典，数组等。不能返回JObject,JObject等类,所以这些类型要先转换一下在返回,否则都会引起卡死
            bool sta = false;
            try
            {
                string strServerUrl = (string)(jOData["urls"]);//服务地址
                ModVisitorsItem moVisitor = null;

                //1.提交到服务器
                if (!ArchiveServe.UpdateVisitorArchives(jOData.ToString(), out strMsg, out moVisitor))
                {
                    MessageBox.Show(MessageConst.msg_30341 + strMsg);
                }
                JObject et = new JObject();
                et["visitor_id"] = moVisitor.ID;
                et["user_shop"] = moVisitor.AppType;
                et["shop_account"] = (string)jOData["shop_account"];
                et["area"] = moVisitor.Adress;
                et["ip"] = (string)jOData["vst_ip"];
                et["assistantID"] = (string)jOData["vst_telecom_assista"];
                et["searchKeyword"] = (string)jOData["vst_keyword_search"];
                et["fromurl"] = (string)jOData["vst_website_track"];
                et["entrance"] = (string)jOData["vst_probe_source"];
                et["user_name"] = moVisitor.Name;
                et["mark_name"] = moVisitor.Remark;
                et["id"] = (string)(jOData["id"]);
                et["vtag"] = strServerUrl;
                //2.提交到主服务器(正式)
                MainServerResultItem serverBack = MainServer.UpdateCustomerInfo(et);
                if (serverBack.Code != 0)
                {
                    //报错了
                    MessageBox.Show(MessageConst.msg_30341 + serverBack.Info);
                }
                sta = true;
            }
            catch (LrException lrerr)
            {
                strMsg = lrerr.Message;
            }
            catch (Exception ex)
            {
                strMsg = MessageConst.msg_950;
                ErrorLog.AddErrorLog(ex, "ChromiumWebBrowserHelper.CefAsyncSetting.AddCustomerTag");
            }
            jBack["ret"] = sta;
            jBack["ret_msg"] = strMsg;
            MainForm.InvokeFun("saveUserinfoResult(" + jBack.ToString(Newtonsoft.Json.Formatting.None) + ")", "");
        }
        #endregion

        #region  开场白 事件及方法

        /// <summary>
        /// 获取开场白
        /// </summary>
        private void GetKaiChangBai()
        {
            JObject jBack = new JObject();
            string strMsg = "";

            bool sta = false;
            try
            {
                MainServerResultItem result = MainServer.GetKaiChangBai();
                sta = result.Code == 0;
                if (sta)
                {
                    jBack["add_tag_result_list"] = result.Info;
                }
                else
                {
                    strMsg = result.Info;
                }

            }
            catch (Exception ex)
            {
                strMsg = MessageConst.msg_950;
                ErrorLog.AddErrorLog(ex, "ChromiumWebBrowserHelper.CefAsyncSetting.AddCustomerTag");
            }

            jBack["ret"] = sta;
            jBack["ret_msg"] = strMsg;
            MainForm.InvokeFun("SetKaiChangBaiResult(" + jBack.ToString(Newtonsoft.Json.Formatting.None) + ")", "");
        }
        /// <summary>
        /// 增改开场白
        /// </summary>
        /// <param name="data"></param>
        private void UpdateKaiChangBai(JObject data)
        {
            JObject jBack = new JObject();
            string strMsg = "";

            bool sta = false;
            try
            {
                MainServerResultItem msg = MainServer.UpdateKaiChangBai(data);
                sta = msg.Code == 0;
                if (!sta)
                {
                    strMsg = msg.Info;
                }

            }
            catch (Exception ex)
            {
                strMsg = MessageConst.msg_950;
                ErrorLog.AddErrorLog(ex, "ChromiumWebBrowserHelper.CefAsyncSetting.AddCustomerTag");
            }

            jBack["ret"] = sta;
            jBack["ret_msg"] = strMsg;
            MainForm.InvokeFun("uptateKaiChangBaiResult(" + jBack.ToString(Newtonsoft.Json.Formatting.None) + ")", "");
        }
        #endregion

        #region 回访

        //回访
        private void HuiFang(JObject data)
        {
            JObject jBack = new JObject();
            string strMsg = "";
            bool sta = false;
            try
            {

                MainServerResultItem msg = MainServer.HuiFang(data);
                sta = msg.Code == 0;
                if (!sta)
                {
                    strMsg = msg.Info;
                }

            }
            catch (Exception ex)
            {
                strMsg = MessageConst.msg_950;
                ErrorLog.AddErrorLog(ex, "ChromiumWebBrowserHelper.CefAsyncSetting.AddCustomerTag");
            }
            jBack["ret"] = sta;
            jBack["ret_msg"] = strMsg;
            MainForm.InvokeFun("huiFangResult(" + jBack.ToString(Newtonsoft.Json.Formatting.None) + ")", "");
        }


        // 获取回访记录
        private void HuiFangRecord(JObject data)
        {
            JObject jBack = new JObject();
            JArray ja_history = new JArray();
            string strCuteMessage = "";
            string strMsg = "";
            bool sta = false;
            try
            {
                string customerIds = (string)(data["customerIds"]);
                if (!string.IsNullOrEmpty(customerIds))
                {
                    string s = "";
                    JArray cId_arr = JArray.Parse(customerIds);
                    for (int i = 0; i < cId_arr.Count; i++)
                    {
                        s = s + "," + (cId_arr[i]["id"]).ToString();
                    }
                    if (s != "")
                    {
                        s = s.Substring(0, s.Length - 1);
                    }
                    else
                    {
                        MessageBox.Show("未找到可用ID");
                    }
                }
                MainServerResultItem msg = MainServer.HuiFangRecord(data);
                JObject jdata = null;

                if (msg.Code == 0 && (jdata = msg.Info.ToJObject(false)) != null)
                {
                    ja_history = ((string)(jdata["historyVisitingRecords"])).ToJArray(true);
                    strCuteMessage = (string)jdata["cuteMessage"];
                }
                sta = true;

            }
            catch (LrException lrerr)
            {
                strMsg = lrerr.Message;
            }
            catch (Exception ex)
            {
                strMsg = MessageConst.msg_950;
                ErrorLog.AddErrorLog(ex, "ChromiumWebBrowserHelper.CefAsyncSetting.AddCustomerTag");
            }
            jBack["ret"] = sta;
            jBack["historyVisitingRecords"] = ja_history;
            jBack["cuteMessage"] = strCuteMessage;
            jBack["ret_msg"] = strMsg;

            MainForm.InvokeFun("huifangRecordResult(" + jBack.ToString(Newtonsoft.Json.Formatting.None) + ")", "");
        }

        //获取子帐号回访记录
        private void HuiFangRecordSub(JObject data)
        {
            JObject jBack = new JObject();
            JArray ja_history = new JArray();
            string strCuteMessage = "";
            string strMsg = "";
            bool sta = false;

            try
            {
                MainServerResultItem msg = MainServer.HuiFangRecordSub(data);
                JObject jdata = null;
                if (msg.Code == 0 && (jdata = msg.Info.ToJObject(false)) != null)
                {
                    ja_history = ((string)jdata["historyVisitingRecords"]).ToJArray(true);
                    strCuteMessage = (string)jdata["cuteMessage"];
                }
                sta = true;
            }
            catch (Exception ex)
            {
                strMsg = MessageConst.msg_950;
                ErrorLog.AddErrorLog(ex, "ChromiumWebBrowserHelper.CefAsyncSetting.leaveMessageVisitorYY");
            }
            jBack["ret"] = sta;
            jBack["historyVisitingRecords"] = ja_history;
            jBack["cuteMessage"] = strCuteMessage;
            jBack["ret_msg"] = strMsg;

            MainForm.InvokeFun("huifangRecordSubResult(" + jBack.ToString(Newtonsoft.Json.Formatting.None) + ")", "");

        }
        #endregion
    }
}

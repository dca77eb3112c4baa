/*
 * Three handlers called from the home web page, each reading the shared pool list in
 * AsApplication.SwtTaskList and answering by calling a named JS function through _NetBll.OnJSApply
 * with compact JSON as its argument. Get_SwtTaskPool takes a user id, sends a Reg_Swt_State push
 * for each qualifying pool, then either switches the window layer or rebinds the sub-account and
 * reloads the page. Get_SwtPool_Swt_UnitInfoList flattens every pool's online operator stations
 * into one array. SendGongDan parses a JSON form, stores any base64 image fields as files, submits
 * the work order through DaoGongDan and writes a log. Every handler catches its own exceptions,
 * logs them and reports success false with the exception text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 首页web绑定到c#绑定类
    /// </summary>
    public partial class CefAsyncHome : JSObject
    {

        /// <summary>
        /// 登录后获取当前操作员所有客户端列表
        /// </summary>
        /// <param name="a"></param>
        void Get_SwtTaskPool(object a)
        {
            JObject oReturn = new JObject();
            bool b_Success = false;
            string sReturnMsg = "";
            // Starts at -2, so if Convert.ToInt32 throws, the id is still -2 when the code after
            // the catch runs.
            int int_SwtUserId = -2;
            bool boo_HeJiJiaDiO;

            try
            {
                // Convert.ToInt32 on a null object returns 0, so a null argument takes the same
                // path as 0 and ends on the main window layer.
                int_SwtUserId = Convert.ToInt32(a);
                if (int_SwtUserId == -2)
                {
                    throw new Exception("传输参数失败，功能不可用");
                }
                else if (int_SwtUserId == 99)    //服务商重新以子帐号登录
                {
                    // 99 is turned into 0 after logging out and showing the settings layer, so the
                    // 0 branch below then shows the main layer and returns.
                    int_SwtUserId = 0;
                    ClientApp.JSSend_ExitLogin();
                    ClientApp.OnWin_Setting_Layer();
                }

                List<ModSwtPoolSyncItem> oSwtTaskList = AsApplication.SwtTaskList.GetList();
                foreach (ModSwtPoolSyncItem poolitem in oSwtTaskList)
                {
                    // The ternary only restates the call's result, so a pool is skipped exactly
                    // when HaveIsConnectClient returns false for its login result.
                    boo_HeJiJiaDiO = !HaveIsConnectClient(poolitem.SwtLoginResult) ? false : true; //检测账号是否登录（是返回true）
                    if (!boo_HeJiJiaDiO)
                        continue;

                    // The returned bool decides whether the page gets a per-pool Reg_Swt_State
                    // push for this pool.
                    bool b_NeedDispose = GetSwtUserLogin(poolitem, int_SwtUserId);

                    if (b_NeedDispose)
                    {
                        JObject param = new JObject();
                        param.Add("success", true);
                        param.Add("swt_ser_code", poolitem.Swt_UserName);
                        param.Add("swt_SwtUser_id", int_SwtUserId);

                        // Goes through SendToWeb with the "Async_Home" target, once per matching
                        // pool, before the single OnJSApply callback at the end.
                        _NetBll.SendToWeb("Reg_Swt_State(" + JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.None) + ")", "Async_Home");
                    }
                }

                // Set only when the whole loop finishes without an exception.
                b_Success = true;
            }
            catch (Exception ex)
            {
                sReturnMsg = ex.ToString();
                ErrorLog.AddErrorLog(ex, "CefAsyncHome.Get_SwtTaskPool");
            }

            // Ids 0 and -1 switch the layer and return early, so the page gets no Reg_Swt_State
            // callback and no reload on these paths.
            if (int_SwtUserId == 0)
            {
                ClientApp.OnWin_Main_Layer();
                return;
            }
            if (int_SwtUserId == -1)
            {
                ClientApp.OnWin_Login_Layer();
                return;
            }

            //取得操作员
            AsApplication.UserInfo.GetIndependentSwt_SwtUser_Info(int_SwtUserId);
            // Runs after the operator info is fetched and before the callback and reload, so the
            // reloaded page uses the new sub-account token.
            _NetBll.SetIndependentSwt_SwtUser_Id(int_SwtUserId);        //重设子账号的token

            //回调JS
            oReturn.Add("success", b_Success);
            oReturn.Add("errmsg", sReturnMsg);
            oReturn.Add("swt_SwtUser_id", int_SwtUserId);
            _NetBll.OnJSApply("Reg_Swt_State(" + JsonConvert.SerializeObject(oReturn, Newtonsoft.Json.Formatting.None) + ")");
            // Reloads after the callback has been queued.
            _NetBll.ReloadPage();
        }


        //给JS返回当前客户端的 工位属性
        void Get_SwtPool_Swt_UnitInfoList(object a)
        {
            bool boo_Success = false;
            string errmsg = "";

            JObject param = new JObject();
            JArray array = new JArray();

            try
            {
                List<ModSwtPoolSyncItem> oSwtTaskList = AsApplication.SwtTaskList.GetList();
                for (int pooli = 0; pooli < oSwtTaskList.Count; pooli++)
                {
                    ModSwtPoolSyncItem Pool = oSwtTaskList[pooli];
                    List<ModSwtOperatorStatesItem> OSwtStateList = Pool.SwtOperatorList.GetList();
                    List<string> li_ChatList_Showing = new List<string>();
                    // Copies the node list so the insert below does not change
                    // Pool.ChatlistNode_Show.
                    li_ChatList_Showing.AddRange(Pool.ChatlistNode_Show);
                    // Puts the current operator code first, so the operator's own station always
                    // counts as a shown chat in unitIsChat.
                    li_ChatList_Showing.Insert(0, GetSwt_SwtUser_Code(Pool));//获得当前操作员账号
                    foreach (ModSwtOperatorStatesItem item in OSwtStateList)
                    {
                        // Stations that fail IsConnectClient for this pool are left out entirely,
                        // so every entry sent has unitIsConnect 1.
                        if (!IsConnectClient(item.GetSwt_Ser_UnitCode(), oSwtTaskList[pooli])) continue; //操作员工位离线
                        //如果完成了以上的判断，我们认为该操作员工位在线
                        JObject sobj = new JObject();
                        sobj.Add("swt_unit_code", GetSwt_Ser_UnitName(Pool));
                        // Pool user name plus station code; for example "abc" and "01" give
                        // "abc01".
                        sobj.Add("swt_ser_code", Pool.Swt_UserName + item.GetSwt_Ser_UnitCode());     //获得操作员账号+工位号
                        sobj.Add("unitIsConnect", 1);
                        sobj.Add("swt_name", item.GetSwt_Ser_UnitCode());
                        sobj.Add("swt_memo", item.GetSwt_Ser_UnitCode());
                        sobj.Add("swt_SwtUser_id", item.GetSwt_SwtUser_Id());
                        // 1 only when the station code equals the current operator code of this
                        // pool.
                        sobj.Add("unitIsSelf", item.GetSwt_Ser_UnitCode() == GetSwt_SwtUser_Code(oSwtTaskList[pooli]) ? 1 : 0);
                        sobj.Add("unitIsChat", li_ChatList_Showing.Contains(item.GetSwt_Ser_UnitCode()) ? 1 : 0);
                        array.Add(sobj);
                    }
                }
                // If an exception occurs mid-loop, the entries already added are still sent in
                // data, with success false.
                boo_Success = true;

            }
            catch (Exception ex)
            {
                errmsg = ex.ToString();
                ErrorLog.AddErrorLog(ex, "CefAsyncHome.Get_SwtPool_Swt_UnitInfoList");
            }
            param.Add("success", boo_Success);
            param.Add("errmsg", errmsg);
            param.Add("data", array);
            _NetBll.OnJSApply("Get_SwtPool_Swt_UnitInfoList(" + JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.None) + ")");
        }

        void SendGongDan(object a)
        {
            JObject param = new JObject();
            bool boo_Success = false;
            string sReturnMsg = "";

            try
            {
                // Each field below is read with ToString on the indexer result, so a missing key
                // throws and is reported through the catch.
                JObject oParam = BelnoRix.ToJObject(a.ToString(), true);
                int swt_type_id = Convert.ToInt32(oParam["swt_type_id"]);
                string swt_FaShao_code = oParam["swt_FaShao_code"].ToString(), swt_Qt_Code = oParam["swt_Qt_Code"].ToString(),
                    swt_UserName = oParam["swt_UserName"].ToString(), swt_UserTel = oParam["swt_UserTel"].ToString(),
                    swt_UserDate = oParam["swt_UserDate"].ToString(), swt_memo = oParam["swt_memo"].ToString(),
                    swt_SwtUser_code = oParam["swt_SwtUser_code"].ToString();
                int int_SwtUserID = Convert.ToInt32(oParam["Swt_SwtUser_id"]);
                string swt_FaShaoName_id = "";

                #region 判断是否在线客户端
                // The station name comes from the first pool only; with no pools it stays empty
                // and is passed on empty.
                List<ModSwtPoolSyncItem> oSwtTaskList = AsApplication.SwtTaskList.GetList();
                if (oSwtTaskList != null)
                {
                    if (oSwtTaskList.Count > 0)
                    {
                        swt_FaShaoName_id = GetSwt_Ser_UnitName(oSwtTaskList[0]);
                    }
                }
                #endregion

                // A base64 image is saved as a new .jpg under the station's image folder, and the
                // field is replaced by that file path before submitting.
                if (BelnoRix.IsBase64Image(swt_memo))
                {
                    string sMemoFile = BelnoRix.GetImageFolder(swt_FaShaoName_id) + BelnoRix.GetNewFileName() + ".jpg";
                    BelnoRix.SaveBase64Image(sMemoFile, swt_memo);
                    swt_memo = sMemoFile;
                }
                if (BelnoRix.IsBase64Image(swt_SwtUser_code))
                {
                    string sUserFile = BelnoRix.GetImageFolder(swt_FaShaoName_id) + BelnoRix.GetNewFileName() + ".jpg";
                    BelnoRix.SaveBase64Image(sUserFile, swt_SwtUser_code);
                    swt_SwtUser_code = sUserFile;
                }

                //返回工单受理ID及完成状态
                if (DaoGongDan.SendGongDan(int_SwtUserID, swt_FaShaoName_id, swt_type_id, swt_FaShao_code, swt_Qt_Code, swt_UserTel, swt_UserName, swt_UserDate, swt_memo, swt_SwtUser_code, out sReturnMsg))
                {
                    boo_Success = true;
                    sReturnMsg = "执行成功";
                }

                // The log is written whether or not the DAO call succeeded, as long as nothing
                // threw before this point.
                string sLog = "发送工单" + Environment.NewLine;
                sLog = sLog + "工位：" + swt_FaShaoName_id + Environment.NewLine;
                sLog = sLog + "时间：" + DateTime.Now.ToString() + Environment.NewLine;
                sLog = sLog + "操作员：" + ClientApp.GetOperatorName() + Environment.NewLine;
                sLog = sLog + "版本：" + ClientApp.GetVersion().ToString() + Environment.NewLine;
                sLog = sLog + "客户电话：" + swt_UserTel + Environment.NewLine;
                sLog = sLog + "客户姓名：" + swt_UserName + Environment.NewLine;
                sLog = sLog + "日期：" + swt_UserDate + Environment.NewLine;
                sLog = sLog + "发起编号：" + swt_FaShao_code + Environment.NewLine;
                sLog = sLog + "渠道编号：" + swt_Qt_Code;
                ErrorLog.AddLog(sLog, "GongDan");
            }
            catch (Exception ex)
            {
                sReturnMsg = ex.ToString();
                ErrorLog.AddErrorLog(ex, "CefAsyncHome.SendGongDan");
            }
            // The page always gets a SendGongDan callback, on both success and exception.
            param.Add("success", boo_Success);
            param.Add("errmsg", sReturnMsg);
            _NetBll.OnJSApply("SendGongDan(" + JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.None) + ")");
        }
    }
}

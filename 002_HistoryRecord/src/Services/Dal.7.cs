using HistoryRecord.Common;
using HistoryRecord.Common.CommonEnum;
using HistoryRecord.Common.Http;
using HistoryRecord.Common.Http.Cdn;
using HistoryRecord.Log;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.Jsons.Vist;
using HistoryRecord.Model.Jsons.VisitorArchives;
using HistoryRecord.Model.SqliteModel.Auth;
using HistoryRecord.Model.SqliteModel.History;
using HistoryRecord.Model.SqliteModel.IpPoolPath;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Model.SqliteModel.Mail;
using HistoryRecord.Model.SqliteModel.Site;
using HistoryRecord.Model.SqliteModel.TableJudement;
using HistoryRecord.Services.Inject.Dapper.Attribute;
using HistoryRecord.Services.ServicesInterfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;


namespace HistoryRecord.Services
{
    /// <summary>
    /// 数据层
    /// 数据层应该理解特定站点的特定数据库表
    /// </summary>
    public partial class Dal : IDal
    {
        /// <summary>
        /// 向server_newarchives.php发起请求
        /// </summary>
        /// <param name="getModel"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        public async Task<bool> UpdateVisitorArchives(UpdateVisitorArchives_json_input getModel, string sid)
        {
            bool flag = false;
            string err = string.Empty;
            try
            {
                JObject schParam = new JObject();

                JObject customer = new JObject();

                ///=============组装客户参数=============

                string type = string.Empty;
                string str_source = string.Empty;
                // A non-empty peldetra_source always wins and marks the visitor as Qrcode, before any
                // visitorid prefix is checked.
                if (string.IsNullOrEmpty(getModel.peldetra_source))
                {
                    // Branch order matters: Qa and Ws prefixes are tested first against the
                    // upper-cased visitorid, so a visitor matching both a prefix and a thirdmark
                    // is classed by prefix. A null visitorid throws here and the method returns
                    // false through the catch.
                    if (getModel.visitorid.ToUpper().StartsWith(PublicData.Instance.HistoryInitData.swtHistoryHostSetting.Qa))//Qa访客
                    {
                        type = EnumAddCustomSource.Sdk.Value;
                        str_source = ((int)EnumAddCustomSource.Sdk.Key).ToString();
                    }
                    else if (getModel.visitorid.ToUpper().StartsWith(PublicData.Instance.HistoryInitData.swtHistoryHostSetting.Ws))//Ws访客
                    {
                        type = EnumAddCustomSource.TelPhone.Value;
                        // Ws visitors share the TelPhone type but send the fixed source "16", not
                        // the TelPhone key.
                        str_source = "16";
                    }
                    else if (!string.IsNullOrEmpty(getModel.thirdmark))//天润，泛微
                    {
                        if (getModel.thirdmark == EnumAppTag.atdl.Value)//天润
                        {
                            type = EnumAddCustomSource.Wtc.Value;
                            str_source = ((int)EnumAddCustomSource.Wtc.Key).ToString();
                        }
                        else if (getModel.thirdmark == EnumAppTag.Weaver1.Value || getModel.thirdmark == EnumAppTag.WeaverMultiple.Value)//泛微EC只有一个website
                        {
                            type = EnumAddCustomSource.Mail.Value;
                            str_source = ((int)EnumAddCustomSource.Mail.Key).ToString();
                        }
                        else if (getModel.thirdmark == EnumAppTag.Weaver1_2.Value || getModel.thirdmark == EnumAppTag.WeaverMultiple_2.Value)//泛微OA邮箱客服
                        {
                            type = EnumAddCustomSource.TelPhone.Value;
                            str_source = "17";
                        }
                        else if (getModel.thirdmark == EnumAppTag.WeaverSingleOA.Value || getModel.thirdmark == EnumAppTag.WeaverSingleOA_2.Value)//泛微OA
                        {
                            type = EnumAddCustomSource.TelPhone.Value;
                            str_source = "16";
                        }
                    }
                    else if (getModel.visitorid.StartsWith(PublicData.Instance.HistoryInitData.swtHistoryHostSetting.TelephoneMakeCalls1))//外显电话
                    {
                        type = EnumAddCustomSource.TelPhone.Value;
                        str_source = ((int)EnumAddCustomSource.TelPhone.Key).ToString();
                    }
                    else if (sid.StartsWith(PublicData.Instance.HistoryInitData.swtHistoryHostSetting.TelephoneMakeCalls2))//外显电话
                    {
                        type = EnumAddCustomSource.TelPhone.Value;
                        str_source = ((int)EnumAddCustomSource.TelPhoneInner.Key).ToString();
                    }
                    else
                    {
                        type = EnumAddCustomSource.Web.Value;
                        str_source = ((int)EnumAddCustomSource.Web.Key).ToString();
                    }
                }
                else
                {
                    type = EnumAddCustomSource.Qrcode.Value;
                    str_source = ((int)EnumAddCustomSource.Qrcode.Key).ToString();
                }

                schParam.Add(HistoryRecordConstString.KEY_WEBSITEID, type);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERSOURCE, str_source);
                customer.Add(HistoryRecordConstString.KEY_OPERATORID, PublicData.Instance.HistoryInitData.loginname);
                customer.Add(HistoryRecordConstString.KEY_SN, PublicData.Instance.HistoryInitData.sn);
                customer.Add(HistoryRecordConstString.KEY_WEBSITEID, PublicData.Instance.HistoryInitData.websiteid);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERVISITORID, getModel.visitorid);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERNAME, getModel.name);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERMOBILE, getModel.mobile);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERWXCODE, getModel.wxcode);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERGUISHUOPERATOR, getModel.guishuoperator);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERREMARK, getModel.remark);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERQQ, getModel.qq);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMEREMAIL, getModel.email);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERTAG, getModel.tag);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERAGE, getModel.age);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERADDRESS, getModel.address);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERSEX, getModel.sex);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERPARAM2, getModel.param2);
                string colorIndex = "";
                // colorIndex stays empty when the type list is empty or no entry's name equals
                // getModel.type; the first match wins on duplicate names.
                if (PublicData.Instance.HistoryInitData.customerTypeList.Count > 0)
                {
                    CustomerColorType customerColorType = PublicData.Instance.HistoryInitData.customerTypeList.Where(x => x.name == getModel.type).FirstOrDefault();
                    colorIndex = customerColorType == null ? "" : PublicData.Instance.HistoryInitData.customerTypeList.Where(x => x.name == getModel.type).FirstOrDefault().colorIndex;
                }
                customer.Add(HistoryRecordConstString.KEY_CUSTOMERCOLORTYPE, colorIndex);
                customer.Add(HistoryRecordConstString.KEY_CUSTOMEROPERATORID, PublicData.Instance.HistoryInitData.loginname);
                schParam.Add("data", LREncrypt.EnString(customer.ToString(Formatting.None), type, EnumLrPointKey.ArchivesServer));

                // The customer fields are serialized compactly and encrypted with the website type
                // as part of the key material; only websiteid and the encrypted data travel in
                // clear, with a 60000 ms timeout.
                string getJson = await HttpUtil.SendHttpPostAsync(PublicData.Instance.HistoryInitData.swtArchivesServerurl + HistoryRecordPath.HttpNewArchives, schParam.ToString(Formatting.None),60000);
                string backjson = getJson;
                getJson = null;

                if (TimestampHelper.IsLoggerActivity())
                {
                    Logger.AddDevLog("【保存用户资料】" + "Url" + PublicData.Instance.HistoryInitData.swtArchivesServerurl + HistoryRecordPath.HttpNewArchives);
                    Logger.AddDevLog("【保存用户资料】" + "传入参数" + JsonConvert.SerializeObject(schParam, Formatting.None));
                    Logger.AddDevLog("【保存用户资料】" + "data内" + JsonConvert.SerializeObject(customer, Formatting.None));
                    Logger.AddDevLog("【保存用户资料】结果" + "Headers" + backjson);
                }
                // An empty reply and a reply whose state is not VALUE_HISTORY_STATE_1 both leave
                // flag false; err only picks the failure log, and the return value is flag alone.
                if (!string.IsNullOrEmpty(backjson))
                {
                    // JObject.Parse throws on a non-JSON reply, which the catch turns into a false
                    // result.
                    JObject backResult = JObject.Parse(backjson);
                    if (backResult != null && backResult.ContainsKey(HistoryRecordConstString.KEY_HISTORY_STATE))
                    {
                        // The state token is compared as text, so a numeric 1 and a string "1"
                        // compare the same.
                        if (backResult[HistoryRecordConstString.KEY_HISTORY_STATE].ToString() == HistoryRecordConstString.VALUE_HISTORY_STATE_1)
                        {
                            flag = true;
                        }
                        else
                        {
                            err = HistoryRecordConstString.KEY_HISTORY_STATE;
                        }
                    }
                    else
                    {
                        err = HistoryRecordConstString.KEY_HISTORY_MSG;
                    }
                    backResult = null;
                }
                else
                {
                    err = HistoryRecordConstString.KEY_HISTORY_STATE; ;
                }
                
                if (!string.IsNullOrEmpty(err))
                {
                    Logger.debug("【保存用户资料】" + PublicData.Instance.HistoryInitData.swtArchivesServerurl + "失败，传参" + schParam.ToString(Formatting.None));
                    Logger.debug("【保存用户资料】原因" + err + "[" + PublicData.Instance.HistoryInitData.websiteid + "]"+ getModel.visitorid + "]" + backjson);
                }
                schParam = null;
                customer = null;
                type = null;
                str_source = null;
                colorIndex = null;
                backjson = null;
                 
            }
            catch (Exception ex)
            {
                err = ex.Message;
                Logger.debug("【保存用户资料】错误", ex);
            }
            return flag;
        }

        public async Task<Tuple<List<LeaveMsgs>,string>> HttpGetLeaveMsg(HistoryRecordInitData swtSite, HttpGetLeaveMsg_json_input getModel)
        {
            if (swtSite == null) swtSite = PublicData.Instance.HistoryInitData;
            // Substring(3, 8) needs websiteid to have at least 11 characters; otherwise it throws
            // before the task starts, so the caller sees the exception rather than an error tuple.
            string shortSiteid = swtSite.websiteid.Substring(3, 8);
            // The blocking wwHttp calls run on a pool thread so the caller can await them.
            return await Task.Factory.StartNew(() =>
            {
                List<LeaveMsgs> l = new List<LeaveMsgs>();
                string hubErr = "";
                StreamReader sr = null;

                bool leaveMsg = swtSite.canViewLeaveMsg;
                // Without canViewLeaveMsg, no request is sent and an empty list comes back with
                // the reason.
                if (!leaveMsg)
                {
                    hubErr = ("无权查看留言");
                    return new Tuple<List<LeaveMsgs>, string>(l, hubErr);
                }
                  
                try
                {
                    Logger.debug("加载留言" + swtSite.serverurl + "/server_download_leavemsg.php?"+ PublicClass.CdnQurey());
                    // json mirrors the posted keys only so they can be logged; it is never sent.
                    JObject json = new JObject();
                    wwHttp h = new wwHttp()
                    {
                        PostMode = 2,
                        KeepAlive = true
                    };
                    h.AddPostKey("websiteid", shortSiteid);
                    h.AddPostKey("SN", swtSite.sn);
                    h.AddPostKey("loginname", swtSite.loginname);
                    // Times are sent as DateTime.Ticks, counted in 100 ns units since 0001-01-01,
                    // not as Unix seconds.
                    h.AddPostKey("statTime", getModel.statTime.Ticks.ToString());
                    h.AddPostKey("endTime", getModel.endTime.Ticks.ToString());
                    h.AddPostKey("lng", swtSite.lng);

                    json.Add("websiteid", shortSiteid);
                    json.Add("SN", swtSite.sn);
                    json.Add("loginname", swtSite.loginname);
                    json.Add("statTime", getModel.statTime.Ticks.ToString());
                    json.Add("endTime", getModel.endTime.Ticks.ToString());
                    json.Add("lng", swtSite.lng);
                    // Admins and users allowed to view deleted history both send fromarchives=1;
                    // everyone else omits the key.
                    if (swtSite.isAdmin)
                    {
                        h.AddPostKey("fromarchives", "1");
                        json.Add("fromarchives", "1");
                    }
                    else if (swtSite.canViewDelHistory)
                    {
                        h.AddPostKey("fromarchives", "1");
                        json.Add("fromarchives", "1");
                    }
                    Logger.debug("加载留言" + json.ToString(Formatting.None)+ "设置参数" + JsonConvert.SerializeObject(getModel, Formatting.None));
                    sr = h.GetUrlStream(swtSite.serverurl + HistoryRecordPath.HttpLeaveMsg);
                    // On a transport error the list is empty and hubErr carries wwHttp's message.
                    if (h.Error)
                    {
                        hubErr = h.ErrorMsg;
                        Logger.debug("加载留言错误" + h.ErrorMsg);
                        return new Tuple<List<LeaveMsgs>, string>(l, hubErr);
                    }
                    string ResponseResult = h.Headers["ResponseResult"];
                    Logger.debug("加载留言ResponseResult：" + ResponseResult);
                    // Any header other than "1", including a missing one, is returned as the error
                    // text, which can then be null.
                    if (ResponseResult == "1")    //ResponseResult = 1 数据库有记录返回
                    {
                        l = new List<LeaveMsgs>();
                        MemoryStream f = h.jieya_Stream(sr, false);
                        Logger.debug("jieya_Stream：" + f.Length.ToString());
                        // The local store is cleared only when the decompressed body is non-empty,
                        // so an empty reply keeps the previous local messages.
                        if (f.Length > 0)
                        {
                            // The store is initialised, emptied and refilled in that order, so it
                            // ends up holding only this download.
                            _leaveMessageDal.InitLeaveMessageDB(swtSite);
                            _leaveMessageDal.SetDBEmpty(swtSite);
                            l = _leaveMessageDal.AddLeaveMsgsFromStream(f, swtSite);
                            f.Close();
                        }
                    }
                    else
                    {
                        hubErr = ResponseResult;
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("加载留言访问出错", ex);
                }
                return new Tuple<List<LeaveMsgs>, string>(l, hubErr);
            });
           
        }

        /// <summary>
        /// 删除留言
        /// </summary>
        /// <param name="getModel"></param>
        /// <returns></returns>
        public async Task<bool> DelLeaveMsgHttp(HttpDelLeaveMsg_json_input getModel)
        {
            // The request runs on a pool thread because wwHttp blocks.
            return await Task.Factory.StartNew(() =>
            {
                StreamReader sr = null;
                List<LeaveMsgs> l = new List<LeaveMsgs>();
                bool suc = false;
                try
                {
                    wwHttp h = new wwHttp()
                    {
                        PostMode = 2,
                        KeepAlive = true
                    };
                    h.AddPostKey("websiteid", PublicClass.GetShortSiteid);
                    h.AddPostKey("SN", PublicData.Instance.HistoryInitData.sn);
                    h.AddPostKey("id", getModel.id);
                    h.AddPostKey("tick", getModel.tick);

                    sr = h.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + HistoryRecordPath.Httpdelleavemg + "?"+ PublicClass.CdnQurey());
                    // A transport error is only logged; the header is still read and the result
                    // depends on it.
                    if (h.Error)
                    {
                        Logger.debug("删除留言返回数据" + h.ErrorMsg);
                    }
                    string ResponseResult = h.Headers["ResponseResult"];
                    // The server reports a successful delete as ResponseResult "2", unlike the
                    // download, which uses "1".
                    if (ResponseResult == "2")//删除成功
                    {
                        suc = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("加载留言访问出错", ex);
                }
                return suc;
            });

        }
    }
}

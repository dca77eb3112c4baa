/*
 * Wraps five actions of a remote OpenApi.ashx service in methods that each return a small JObject
 * status envelope. Every method builds a JSON parameter object and posts it compactly to
 * SystemPara.Point_URL plus an action query. It then parses the reply as a JSON object and
 * branches on its success flag. The envelope's code is 0 with a settings object on success, 1 when
 * the reply reports failure, and 6 when anything throws, with details sent to MyDeBug.debug. The
 * QR code flow has an order: CreateQrcode comes first, then GetBindState is called with the id it
 * returned, while the other calls read the site from LRPara.SITEID.
 */
using System;
using SyvoNo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace SyvoNo
{
    public partial class SettingsManage
    {

        #region - 1 -生成二维码           （+$journal$+）

        /// <summary>
        /// 1.生成二维码
        /// </summary>
        /// <returns>JObject</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject CreateQrcode()
        {
            // data is the only return value on every path, and each path adds code to it once, so
            // callers can rely on code being present.
            JObject data = new JObject();
            #region 返回数据数据说明
            /*
                data{
                    code：1 失败 0 成功 6 异常
                    settings：{  生成二维码成功的返回值，
                        data:接口返回的数据
                        id:生成的二维码的ID 
                    }
                }
            */
            #endregion
            #region More operate

            try
            {
                //获取所需参数
                String loginname = LRPara.USERID;
                String siteid = LRPara.SITEID;
                String isadminpermission = LRPara.ISADMIN;
                String sn = LRPara.SN;
                // A fresh id is made per call, so each QR code is tracked on its own; this same id
                // is handed back in settings for GetBindState.
                Guid guid = Guid.NewGuid();
                // The "n" format gives 32 lowercase hex digits with no hyphens or braces.
                String id = guid.ToString("n");
                JObject parameters = new JObject();
                //Operation Process
                parameters.Add("loginname", loginname);
                parameters.Add("siteid", siteid);
                parameters.Add("isadminpermission", isadminpermission);
                parameters.Add("sn", sn);
                parameters.Add("id", id);
                String url = SystemPara.Point_URL + "Services/OpenApi.ashx?action=createqrcode";
                // The body is the parameters serialized on one line without indentation, and the
                // reply string is parsed right after.
                String strReturn = HttpUtil.SendHttpPost(url, parameters.ToString(Formatting.None), false);
                // A reply that is not a JSON object, such as a JSON array, fails this cast and
                // lands in the catch with code 6.
                JObject bug = (JObject)JsonConvert.DeserializeObject(strReturn);
                // A missing success field yields a null token, which Convert.ToBoolean treats as
                // false, so such a reply takes the failure branch.
                Boolean isBool = Convert.ToBoolean(bug["success"]);
                if (!isBool)
                {
                    // If the reply has no error field, ToString on the missing token throws and
                    // the method returns code 6 rather than 1.
                    MyDeBug.debug("SettingsManage-CreateQrcode:" + bug["error"].ToString());
                    data.Add("code", 1);
                    return data;
                }
                JObject setting = new JObject();
                //success
                setting.Add("data", bug["data"].ToString());
                setting.Add("id", id);
                data.Add("settings", setting);
                data.Add("code", 0);
            }
            catch (Exception ex)
            {
                // Reached for network, parse or missing-field failures; no settings object is
                // added, so callers must check code before reading settings.
                data.Add("code", 6);
                MyDeBug.debug("SettingsManage-CreateQrcode:" + ex.ToString());
            }

            #endregion
            return data;
        }

        #endregion

        #region - 2 -查询绑定状态           （+$journal$+）

        /// <summary>
        /// 2.查询绑定状态
        /// </summary>
        /// <param name="id">生成二维码的ID</param>
        /// <returns>Object - Array</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetBindState(String id)
        {
            JObject data = new JObject();
            #region 返回数据数据说明
            /*
                data{
                    code：1 接口错误 0 接口正常 6 异常
                    settings：{ 微信绑定返回值  state  2等待扫描 3已经扫描等待管理员确认 4绑定成功 
                     msg:接口返回的消息
                     list:{第state=4是有此字段，标示扫描人信息  openid,nickname  微信信息,带兼容emoji表情
                    }
                }
            */
            #endregion
            #region More operate

            try
            {
                //获取所需参数
                JObject parameters = new JObject();
                // id should be the settings.id returned by CreateQrcode; it is the only parameter,
                // and no site or user is sent.
                parameters.Add("id", id);
                String url = SystemPara.Point_URL + "Services/OpenApi.ashx?action=getbindstate";
                String strReturn = HttpUtil.SendHttpPost(url, parameters.ToString(Formatting.None), false);
                JObject bug = (JObject)JsonConvert.DeserializeObject(strReturn);
                Boolean isBool = Convert.ToBoolean(bug["success"]);
                if (!isBool)
                {
                    MyDeBug.debug("SettingsManage-GetBindState:" + bug["error"].ToString());
                    data.Add("code", 1);
                    return data;
                }
                JObject setting = new JObject();
                //success
                setting.Add("state", bug["state"].ToString());
                setting.Add("msg", bug["msg"].ToString());
                // list is flattened to a JSON string like the other fields, so the openid and
                // nickname entries must be parsed again by the caller.
                setting.Add("list", bug["list"].ToString());
                data.Add("settings", setting);
                data.Add("code", 0);
            }
            catch (Exception ex)
            {
                data.Add("code", 6);
                MyDeBug.debug("SettingsManage-GetBindState:" + ex.ToString());
            }

            #endregion
            return data;
        }

        #endregion

        #region - 3 -查询微信昵称           （+$journal$+）

        /// <summary>
        /// 3.查询微信昵称
        /// </summary>
        /// <returns>JObject</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetNickname()
        {
            JObject data = new JObject();
            #region 返回数据数据说明
            /*
                data{
                    code：1 失败 0 成功 6 异常
                    settings：{  查询微信昵称成功的返回值（数组无数据则为空）
                        list:    openid,nickname  微信信息,带兼容emoji表情
                    }
                }
            */
            #endregion
            String res = "";
            #region More operate

            try
            {
                //获取所需参数
                String siteid = LRPara.SITEID;
                JObject parameters = new JObject();
                //Operation Process
                parameters.Add("siteid", siteid);
                String url = SystemPara.Point_URL + "Services/OpenApi.ashx?action=getnickname";
                String strReturn = HttpUtil.SendHttpPost(url, parameters.ToString(Formatting.None), false);
                // Captured before parsing, so a reply that fails to parse or cast is still logged
                // in full.
                res = strReturn;
                JObject bug = (JObject)JsonConvert.DeserializeObject(strReturn);
                Boolean isBool = Convert.ToBoolean(bug["success"]);
                if (!isBool)
                {
                    MyDeBug.debug("SettingsManage-GetNickname:" + bug["error"].ToString());
                    data.Add("code", 1);
                    return data;
                }
                JObject setting = new JObject();
                //success
                setting.Add("list", bug["list"].ToString());
                data.Add("settings", setting);
                data.Add("code", 0);
            }
            catch (Exception ex)
            {
                data.Add("code", 6);
                MyDeBug.debug("SettingsManage-GetNickname:" + ex.ToString());
                MyDeBug.debug("SettingsManage-ExceptionValue:" + res);
            }

            #endregion
            return data;
        }

        #endregion

        #region - 4 -解除绑定           （+$journal$+）

        /// <summary>
        /// 4.解除绑定
        /// </summary>
        /// <param name="openid">微信昵称 增加参数（openid.传多个每个openid用,隔开）</param>
        /// <returns>JObject</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject DelWechat(String openid)
        {
            JObject data = new JObject();
            #region 返回数据数据说明
            /*
                data{
                    code：1 失败 0 成功 6 异常
                    settings：{  解除绑定成功的返回值
                        list:    openid,nickname  微信信息,带兼容emoji表情
                    }
                }
            */
            #endregion

            #region More operate

            try
            {
                //获取所需参数
                String siteid = LRPara.SITEID;
                // The openid string goes to the service unchanged; several ids joined with commas
                // are sent as one value, and nothing here splits, trims or checks them.
                String openids = openid;
                JObject parameters = new JObject();
                parameters.Add("siteid", siteid);
                parameters.Add("openid", openids);
                String url = SystemPara.Point_URL + "Services/OpenApi.ashx?action=delwechat";
                String strReturn = HttpUtil.SendHttpPost(url, parameters.ToString(Formatting.None), false);
                JObject bug = (JObject)JsonConvert.DeserializeObject(strReturn);
                Boolean isBool = Convert.ToBoolean(bug["success"]);
                if (!isBool)
                {
                    MyDeBug.debug("SettingsManage-DelWechat:" + bug["error"].ToString());
                    data.Add("code", 1);
                    return data;
                }
                JObject setting = new JObject();
                //success
                setting.Add("list", bug["list"].ToString());
                data.Add("settings", setting);
                data.Add("code", 0);
            }
            catch (Exception ex)
            {
                data.Add("code", 6);
                MyDeBug.debug("SettingsManage-DelWechat:" + ex.ToString());
            }

            #endregion
            return data;
        }

        #endregion

        #region - 5 -按天获取摘要说明           （+$journal$+）

        /// <summary>
        /// 5.按天获取摘要说明
        /// </summary>
        /// <param name="strDate">日期，默认当前日期</param>
        /// <returns>JObject</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetDaySummary(String strDate)
        {
            JObject data = new JObject();
            #region 返回数据数据说明
            /*
                data{
                    code：1 失败 0 成功 6 异常
                    settings：{  按天获取摘要说明成功的返回值
                        list:{数据列表}
                    }
                    count:总量
                }
            */
            #endregion

            #region More operate

            try
            {
                //获取所需参数
                String siteid = LRPara.SITEID;
                JObject parameters = new JObject();
                parameters.Add("siteid", siteid);
                // strDate is sent exactly as given, with no parsing or default applied here, so
                // its format must be one the service accepts.
                parameters.Add("date", strDate);
                String url = SystemPara.Point_URL + "Services/OpenApi.ashx?action=getdaysummary";
                String strReturn = HttpUtil.SendHttpPost(url, parameters.ToString(Formatting.None), false);
                JObject bug = (JObject)JsonConvert.DeserializeObject(strReturn);
                Boolean isBool = Convert.ToBoolean(bug["success"]);
                if (!isBool)
                {
                    MyDeBug.debug("SettingsManage-GetDaySummary:" + bug["error"].ToString());
                    data.Add("code", 1);
                    return data;
                }
                JObject setting = new JObject();
                //success
                setting.Add("list", bug["list"].ToString());
                data.Add("settings", setting);
                data.Add("code", 0);
                // count is copied as the raw token, unlike list, which is flattened to a string,
                // so callers read it as a JSON value directly.
                data.Add("count", bug["count"]);
            }
            catch (Exception ex)
            {
                data.Add("code", 6);
                MyDeBug.debug("SettingsManage-GetDaySummary:" + ex.ToString());
            }

            #endregion
            // On the failure and exception paths the envelope holds only code, with neither
            // settings nor count.
            return data;
        }

        #endregion

    }
}

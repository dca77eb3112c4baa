/*
 * Handlers that the embedded Chromium page calls through V8 on this JSObject to read and save
 * reply-text ("HuaShu") and landing-page settings. Two of them, the save and the delete of the
 * domain reply-text settings, build a request from the first script argument and send it to a
 * remote service on the calling thread. The rest only copy the first argument into a string and
 * queue a matching Async method on the thread pool, so they return before that work runs. Seven of
 * the twelve handlers first return silently when PublicData.Instance.APPName contains the machine
 * name. GetData, SetData, SetSwitchData, GetLanding and SetLanding do not make that test.
 */
using System;
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Chromium;
using Net.HtmlUI;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        #region BaiduRobotDomainHuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Synchronous save: parses the first argument as a JSON object, strips the
        /// "#jk_falseHuaShu" entry, sends the rest with the robot id, user id and configured phone
        /// number, then writes an operation log. Any exception, from parsing, the request or the
        /// reply, is logged through MyDebug and shown as a message box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BaiduRobotDomainHuaShuMsgConfigData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            const string _FuncName = @"BaiduRobotDomainHuaShuMsgConfigData";
            const string _ShowName = @"保存蓝牌页面域名话术条件";

            // The do/while(false) block lets the argument checks use break to leave the handler. A
            // break shows no message and writes no log.
            do
            {
                bool _lg = false;
                string _PageDefaultHuaShu = string.Empty;

                // This check runs before the arguments are read. When ViewPermission (an edition check
                // whose helper is not in the repo: the app name holding the host name) returns true,
                // the handler returns at once: nothing is posted, nothing is logged and no message
                // is shown.
                if (true == (_lg = PublicData.Instance.APPName.Contains(Environment.MachineName)))
                {
                    return;
                }

                JObject _ResultJO = new JObject();

                //检查传入参数
                if (e.Arguments == null)
                { break; }
                else if (e.Arguments.Length <= 0 || string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
                { break; }

                try
                {
                    // The cast throws when the argument is a JSON array or a scalar. The catch
                    // below reports that as a save error before any request is sent.
                    JObject _PDefaultHuaShuJO = (JObject)JsonConvert.DeserializeObject(Convert.ToString(e.Arguments[0]));
                    if (_PDefaultHuaShuJO["#jk_falseHuaShu"] != null)//一言不合就拿取的只有一个字符（空）
                    {
                        // Example: {"a":1,"#jk_falseHuaShu":"x"} is sent as {"a":1}, and "x" goes
                        // only into the operation log. When the key is absent, the log gets an
                        // empty string.
                        _PageDefaultHuaShu = _PDefaultHuaShuJO["#jk_falseHuaShu"].ToString();//拿取，拿取，拿取出来为了消除等下传到后台会报错（谁叫我拿不到它呢）
                        _PDefaultHuaShuJO.Remove("#jk_falseHuaShu");//记得去掉这个字符
                    }

                    wwHttp _Http = new wwHttp();
                    _Http.Timeout = 2;

                    _Http.AddPostKey("#jk_actId", PublicData.getRobotid());
                    _Http.AddPostKey("#jk_domainHuashu", _PDefaultHuaShuJO.ToString());
                    _Http.AddPostKey("#jk_shopid", SystemPara.GetUserId());
                    // A missing BaiduUserName setting sends "0". "0138" is sent as "138". A value
                    // that is not a number, or one outside the int range, throws and ends in the
                    // error message box.
                    _Http.AddPostKey("#jk_tel", int.Parse((System.Configuration.ConfigurationManager.AppSettings["BaiduUserName"] == null) ? "0" : System.Configuration.ConfigurationManager.AppSettings["BaiduUserName"]).ToString());

                    var _PostURL = string.Format("{0}/BaiduRobotWithdraw/SaveDomainHuaShuMsgConifg", SystemPara.BdToBriretro_URL);
                    // GetUrl sends the post keys added above, with a Timeout of 2 set on this
                    // instance.
                    var _Result = _Http.GetUrl(_PostURL);

                    // On a transport error the result holds false and the error text. Otherwise
                    // the server reply replaces the whole object, and a reply that is not a JSON
                    // object throws into the catch.
                    if (_Http.Error)
                    {
                        _ResultJO["#jk_success"] = false;
                        _ResultJO["#jk_msg"] = _Http.ErrorMsg;
                    }
                    else
                    {
                        _ResultJO = (JObject)JsonConvert.DeserializeObject(_Result);
                    }

                    // Runs even after an HTTP error, but is skipped when anything above it threw.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, _PageDefaultHuaShu);
                }
                catch (Exception Exp)
                {
                    MyDebug.debug(Exp);
                    // The prompt's texts come from a language table that is not in the repo
                    // (Lang._): placeholders.
                    MessageBox.Show("#[宝贝推广]-保存页面域名话术条件出错啦！你再试试看！", "#提示");
                }
            } while (false);
        }
        #endregion

        #region DelBaiduRobotDomainHuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Same flow as the save handler, but it sends the first argument text unchanged under
        /// "#jk_domainHuashu" and writes no operation log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelBaiduRobotDomainHuaShuMsgConfigData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            const string _FuncName = @"DelBaiduRobotDomainHuaShuMsgConfigData";
            const string _ShowName = @"删除蓝牌页面域名话术条件";

            do
            {
                bool _lg = false;

                if (true == (_lg = PublicData.Instance.APPName.Contains(Environment.MachineName)))
                {
                    return;
                }


                JObject _ResultJO = new JObject();

                //检查传入参数
                if (e.Arguments == null)
                { break; }
                else if (e.Arguments.Length <= 0 || string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
                { break; }

                try
                {
                    // The parsed object is not sent. Parsing here only stops the request when the
                    // argument is not a JSON object, because the throw lands in the catch.
                    JObject _HuaShuJO = (JObject)JsonConvert.DeserializeObject(Convert.ToString(e.Arguments[0]));

                    wwHttp _Http = new wwHttp();
                    _Http.Timeout = 2;

                    _Http.AddPostKey("#jk_actId", PublicData.getRobotid());
                    _Http.AddPostKey("#jk_domainHuashu", Convert.ToString(e.Arguments[0]));
                    _Http.AddPostKey("#jk_shopid", SystemPara.GetUserId());
                    _Http.AddPostKey("#jk_tel", int.Parse((System.Configuration.ConfigurationManager.AppSettings["BaiduUserName"] == null) ? "0" : System.Configuration.ConfigurationManager.AppSettings["BaiduUserName"]).ToString());

                    var _PostURL = string.Format("{0}/BaiduRobotWithdraw/DelDomainHuaShuMsgConifg", SystemPara.BdToBriretro_URL);
                    var _Result = _Http.GetUrl(_PostURL);

                    if (_Http.Error)
                    {
                        _ResultJO["#jk_success"] = false;
                        _ResultJO["#jk_msg"] = _Http.ErrorMsg;
                    }
                    else
                    {
                        _ResultJO = (JObject)JsonConvert.DeserializeObject(_Result);
                    }
                }
                catch (Exception Exp)
                {
                    MyDebug.debug(Exp);
                    MessageBox.Show("#[宝贝推广]-删除页面域名话术条件出错啦！你再试试看！", "#提示");
                }
            } while (false);
        }
        #endregion

        #region GetData(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Ignores any script arguments and queues AsyncGetData with an empty string. It returns
        /// before that work has run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetData), _Param);
        }
        #endregion

        #region SetData(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Queues AsyncSetData with the first argument's text, or an empty string when the argument
        /// is missing, null or empty. Unlike the synchronous handlers, bad input does not stop the
        /// queueing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;

            // The null test on Arguments[0] comes before ToString so that a null argument cannot
            // throw here.
            if (e.Arguments != null && e.Arguments.Length > 0 &&
                e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetData), _Param);
        }
        #endregion

        #region SetSwitchData(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Same pattern as SetData, passing the first argument's text, or an empty string, to
        /// AsyncSetSwitchData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSwitchData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;

            if (e.Arguments != null && e.Arguments.Length > 0 &&
                e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetSwitchData), _Param);
        }
        #endregion

        #region SaveHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Applies the machine-name test before reading arguments. When that test passes,
        /// AsyncSaveHuaShuMsg is queued even with an empty parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param;

            bool _lg = PublicData.Instance.APPName.Contains(Environment.MachineName);
            if (_lg)
                return;

            if (e.Arguments == null || e.Arguments.Length <= 0 || e.Arguments[0] == null ||
                string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = string.Empty;
            }
            else
            {
                _Param = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveHuaShuMsg), _Param);
        }
        #endregion

        /// <summary>
        /// Machine-name test first, then queues AsyncSaveKeyWordHuaShuMsg with the first argument's
        /// text or an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveKeyWordHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;
            bool _lg = PublicData.Instance.APPName.Contains(Environment.MachineName);
            if (_lg)
                return;

            if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0] != null &&
                !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveKeyWordHuaShuMsg), _Param);
        }


        /// <summary>
        /// Same steps as SaveKeyWordHuaShuMsg, queueing AsyncDeleteKeyWordHuaShuMsg instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteKeyWordHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;
            bool _lg = PublicData.Instance.APPName.Contains(Environment.MachineName);
            if (_lg)
                return;

            if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0] != null &&
                !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDeleteKeyWordHuaShuMsg), _Param);
        }


        #region GetLanding(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Like GetData, it takes no input from the page and always queues AsyncGetLanding with an
        /// empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetLanding(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetLanding), _Param);
        }
        #endregion

        #region SetLanding(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Has no machine-name test. It passes the first argument's text, or an empty string, to
        /// AsyncSetLanding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLanding(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;

            if (e.Arguments != null && e.Arguments.Length > 0 &&e.Arguments[0] != null && 
                !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetLanding), _Param);
        }
        #endregion



        #region SetLandingPageRobot(object sender, CfrV8HandlerExecuteEventArgs e)
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLandingPageRobot(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param = string.Empty;
            bool _lg = PublicData.Instance.APPName.Contains(Environment.MachineName);
            // "&& true" does not change the result, so this returns exactly when _lg is true.
            if (_lg && true)
                return;

            if (e.Arguments != null && e.Arguments.Length > 0 &&
                e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = e.Arguments[0].ToString();
            }

            // The parameter reaches AsyncSetLandingPageRobot as a plain string. Parsing it is left
            // to that method.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetLandingPageRobot), _Param);
        }
        #endregion


        #region SaveLandPageRobotHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        /// <summary>
        /// Machine-name test, then queues AsyncSaveLandPageRobotHuaShuMsg with the first argument's
        /// text, or an empty string when it is missing, null or empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveLandPageRobotHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string _Param;
            bool _lg = PublicData.Instance.APPName.Contains(Environment.MachineName);
            if (_lg)
                return;

            if (e.Arguments == null || e.Arguments.Length <= 0 || e.Arguments[0] == null  ||
                string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                _Param = string.Empty;
            }
            else
            {
                _Param = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveLandPageRobotHuaShuMsg), _Param);

        }
        #endregion



    }
}

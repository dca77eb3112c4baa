/*
 * Exposes handlers on a JSObject that the page's JavaScript calls through ChromiumFX, each
 * receiving V8 values in e.Arguments and answering with a V8 bool or string. Most handlers read
 * argument 0 as an app-type string compared with AppModTypeConst values and dispatch to a
 * per-platform Dao class or to a singleton Local…Cache for the pool or chat item the call needs.
 * GetTalkTree instead gathers every tree creator's data into one object and sends it back as
 * compact JSON text. Shared state is limited to the tree-creator fields, CurrentAccountName and
 * the cache singletons. Failures are mostly written to ErrorLog and turned into false or an empty
 * JSON object.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Bal
{
    /// <summary>
    ///  会话树类
    /// </summary>
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// Tells the page whether SystemParaSetting_HeadReminder equals 1; any other value gives
        /// false.
        /// </summary>
        private CfrV8Value Method_GetIsAutoRefresh(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                return CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.SystemParaSetting_HeadReminder == 1);
            }
            catch
            {
                // Any exception while reading the settings also yields false, and unlike the other
                // handlers it is not logged.
                return CfrV8Value.CreateBool(false);
            }
        }

        /// <summary>
        /// 获取会话树数据
        /// </summary>
        private CfrV8Value GetTalkTree(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Property names of this anonymous object become the JSON keys the page reads, so
                // renaming one changes the key. TaoBaoWork and TbTabs both come from
                // _tbTreeCreator. WxWork and WxGroupTong both come from _wxTreeCreator. ShenMaWork
                // and ShenMaKfWork both come from _shenmaTreeCreator. SwtRoboChat comes from a
                // method of this class rather than a creator. The creators run one after another,
                // so if any one throws, the whole tree is lost and the catch below answers
                // instead.
                var talkTreeData = new
                {
                    AliWork = _aliTreeCreator.GetAliTreeData(),
                    CefWork = _cefTreeCreator.GetCefTreeData(),
                    DouYinWork = _dyTreeCreator.GetDouYinTreeData(),
                    DouYinXTWork = _dyxsTreeCreator.GetDouYinNewShopTreeData(),
                    JingDongWork = _jdTreeCreator.GetJdTreeData(),
                    PddWork = _pddTreeCreator.GetPddTreeData(),//拼多多
                    QianNiuWork = _qnTreeCreator.GetQianNiuTreesData(),
                    TaoBaoWork = _tbTreeCreator.GetTbTreeData(),
                    QQkafuWork = _qqkfTreeCreator.GetQQKFTreeData(),
                    SuNingWork = _snTreeCreator.GetSnTreeData(),
                    SwtRoboChat = GetSWTRobotChatData(),
                    SwtWork = _swtTreeCreator.GetSwtTreesData(),
                    WxWork = _wxTreeCreator.GetWxTreeData(),
                    XiaoHongShuanWork = _xhsTreeCreator.GetXhsTreeData(),
                    WxGroupTong = _wxTreeCreator.GetWxGroupTreeData(),
                    KSWork = _ksTreeCreator.GetKsTreeData(),
                    ShenMaWork = _shenmaTreeCreator.GetTbTreeData(),
                    ShenMaKfWork = _shenmaTreeCreator.GetKFAdsTreeData(),
                    vvKfWork = _vvTreeCreator.GetVvChatTreeData(),
                    TbTabs = _tbTreeCreator.GetChatClassTreeData(),
                    TxWork = _txTreeCreator.GetTxTreeData(),
                    BilibiliWork = _biliTreeCreator.GetBilibiliTreeData(),
                };

                // Formatting.None gives single-line JSON. The page receives a string, not a V8
                // object, and has to parse it itself.
                var jsonResult = JsonConvert.SerializeObject(talkTreeData, Formatting.None);
                return CfrV8Value.CreateString(jsonResult);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalkTree");
                // An empty JSON object still parses on the page but carries none of the expected
                // keys.
                return CfrV8Value.CreateString(@"{}");
            }
        }

        /// <summary>
        /// 黑名单方法
        /// </summary>
        private CfrV8Value Method_AddBlackList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The first two arguments go as strings to DaoSwtServer.AddBlacklist, and its bool
                // is handed straight back. With no arguments the server is not called and the
                // answer is false.
                if (e.Arguments.Length > 0)
                {
                    var res = DaoSwtServer.AddBlacklist(e.Arguments[0].StringValue,
                        e.Arguments[1].StringValue);
                    return CfrV8Value.CreateBool(res);
                }
                else
                {
                    return CfrV8Value.CreateBool(false);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalkTree");
                return CfrV8Value.CreateBool(false);
            }
        }
        #region 会话管理

        /// <summary>
        /// IP
        /// </summary>
        private CfrV8Value Method_XW_ChatIP(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Answers only when there are exactly two arguments and the type is APP_TYPE_SWT. The
            // IP is read from the chat item cached in LocalSWTCache under the id in argument 1,
            // without any server request here.
            if (e.Arguments.Length == 2)
            {
                var type = e.Arguments[0].StringValue;
                var id = e.Arguments[1].StringValue;
                if (type == AppModTypeConst.APP_TYPE_SWT)
                {
                    return CfrV8Value.CreateString(LocalSWTCache.Instance().GetChatItem(id).GetIP());
                }
            }
            // Any other type or argument count returns null instead of a V8 value.
            return null;
        }

        /// <summary>
        /// Nothing is stored here: with two or more arguments both branches return true, so
        /// APP_TYPE_CEF behaves like every other type. With fewer arguments the result is null.
        /// </summary>
        private CfrV8Value Method_TalkAdd(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length > 1)
            {
                switch (e.Arguments[0].StringValue)
                {
                    case AppModTypeConst.APP_TYPE_CEF:
                        return CfrV8Value.CreateBool(true);
                    default:
                        //因为已经保存了数据,所以这里只用返回true即可
                        return CfrV8Value.CreateBool(true);
                }
            }
            return null;
        }

        #endregion 会话管理

        private CfrV8Value Method_TransferRobotToCS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The arguments are logged, joined by CRLF, before any check, so even rejected calls
            // leave a trace.
            ErrorLog.AddLog("TransferRobotToCS准备执行:" + string.Join("\r\n", e.Arguments.Select(item => item.StringValue)));
            try
            {
                // For JD, PDD, TMALL and KUAISHOU, the same DaoJuLiang.TransferRobotToCS call is
                // made. Arguments 4 and 5 are parsed with long.Parse and a literal 0 is passed
                // between them and the later values. A non-numeric string there throws and ends in
                // the catch, giving false.
                if (e.Arguments.Length == 6)
                {
                    switch (e.Arguments[0].StringValue)
                    {
                        case AppModTypeConst.APP_TYPE_JD:
                            DaoJuLiang.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                                long.Parse(e.Arguments[4].StringValue), long.Parse(e.Arguments[5].StringValue),
                                0, e.Arguments[6].StringValue, e.Arguments[7].BoolValue);
                            break;

                        case AppModTypeConst.APP_TYPE_PDD:
                            DaoJuLiang.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                                long.Parse(e.Arguments[4].StringValue), long.Parse(e.Arguments[5].StringValue),
                                0, e.Arguments[6].StringValue, e.Arguments[7].BoolValue);
                            break;

                        case AppModTypeConst.APP_TYPE_TMALL:
                            DaoJuLiang.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                                long.Parse(e.Arguments[4].StringValue), long.Parse(e.Arguments[5].StringValue),
                                0, e.Arguments[6].StringValue, e.Arguments[7].BoolValue);
                            break;

                        case AppModTypeConst.APP_TYPE_KUAISHOU:
                            DaoJuLiang.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                                long.Parse(e.Arguments[4].StringValue), long.Parse(e.Arguments[5].StringValue),
                                0, e.Arguments[6].StringValue, e.Arguments[7].BoolValue);
                            break;

                        // SWT, QQ, DOUYIN and XHS pass arguments 1–4 as strings and argument 5 as
                        // a bool. The SWT call appends an empty string as its last parameter, and
                        // QQ is routed to DaoWeChatServer.
                        case AppModTypeConst.APP_TYPE_SWT:
                            DaoSwtServer.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue, e.Arguments[4].StringValue, e.Arguments[5].BoolValue, "");
                            break;

                        case AppModTypeConst.APP_TYPE_QQ:
                            DaoWeChatServer.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue, e.Arguments[4].StringValue, e.Arguments[5].BoolValue);
                            break;

                        case AppModTypeConst.APP_TYPE_DOUYIN:
                            DaoDouYin.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue, e.Arguments[4].StringValue, e.Arguments[5].BoolValue);
                            break;

                        case AppModTypeConst.APP_TYPE_XHS:
                            DaoXiaoHS.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue, e.Arguments[4].StringValue, e.Arguments[5].BoolValue);
                            break;

                        case AppModTypeConst.APP_TYPE_PP:
                            // PP ignores argument 4 and passes the shop info that _pddTreeCreator
                            // returns for CurrentAccountName.
                            DaoPP.TransferRobotToCS(e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue, _pddTreeCreator.GetPddShopInfo(this.CurrentAccountName), e.Arguments[5].BoolValue);
                            break;

                        // An unrecognised type does nothing but still falls through to the final
                        // true.
                        default:
                            break;
                    }
                }
                else
                {
                    // A wrong argument count is logged and answered with false, whereas an unknown
                    // type with the right count answers true.
                    ErrorLog.AddLog("TransferRobotToCS的参数不正确!");
                    return CfrV8Value.CreateBool(false);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalkTree");
                return CfrV8Value.CreateBool(false);
            }
            // True means only that no exception occurred; the values returned by the Dao calls are
            // never checked.
            return CfrV8Value.CreateBool(true);
        }

        private CfrV8Value Method_RefuseVisitor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Needs at least three arguments. For SWT and QQ the result of RefuseChat, called with
            // arguments 1 and 2, is returned. There is no try/catch, so an exception from either
            // call leaves this handler unlogged.
            if (e.Arguments.Length > 2)
            {
                switch (e.Arguments[0].StringValue)
                {
                    case AppModTypeConst.APP_TYPE_SWT:
                        return CfrV8Value.CreateBool(DaoSwtServer.RefuseChat(e.Arguments[1].StringValue, e.Arguments[2].StringValue));
                    case AppModTypeConst.APP_TYPE_QQ:
                        return CfrV8Value.CreateBool(DaoQQKf.RefuseChat(e.Arguments[1].StringValue, e.Arguments[2].StringValue));
                }
            }
            // Too few arguments or any other type also reports true.
            return CfrV8Value.CreateBool(true);
        }

        /// <summary>
        /// This handler and the two below it do no work and always return true, whatever arguments
        /// arrive.
        /// </summary>
        private CfrV8Value Method_NotifyVisitorAuthLevel(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            return CfrV8Value.CreateBool(true);
        }

        /// 通知访客更改为普通用户或VIP用户
        private CfrV8Value Method_NotifyVisitorAuthType(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            return CfrV8Value.CreateBool(true);
        }

        /// 通知访客取消 VIP
        private CfrV8Value Method_NotifyVisitorCancleVIP(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            return CfrV8Value.CreateBool(true);
        }

        /// <summary>
        /// 保存客服的样式设置
        /// </summary>
        private CfrV8Value Method_SaveTalkUserBoxStyle(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Arguments 0 and 1 are passed as strings to
            // LightXmlHelper.SaveTalkUserBoxStyleConfig. The result is true even when fewer than
            // two arguments arrive and nothing is saved.
            if (e.Arguments.Length > 1)
            {
                LightXmlHelper.SaveTalkUserBoxStyleConfig(e.Arguments[0].StringValue, e.Arguments[1].StringValue);
            }
            return CfrV8Value.CreateBool(true);
        }

        private CfrV8Value Method_EndChat(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ErrorLog.AddLog("Method_EndChat准备执行:" + string.Join("\r\n", e.Arguments.Select(item => item.StringValue)));
            // Needs at least six arguments. Each case returns its platform's EndChat result with
            // arguments 1–5, and the first parameter is a pool item. JD, TMALL, KUAISHOU and XHS
            // look it up by CurrentAccountName. SWT, PP, DOUYIN and NEWDY look it up from
            // arguments 1 and 2. PDD passes null. Nothing is caught here, so exceptions leave the
            // handler.
            if (e.Arguments.Length > 5)
            {
                switch (e.Arguments[0].StringValue)
                {
                    case AppModTypeConst.APP_TYPE_JD:
                        return CfrV8Value.CreateBool(DaoTencentAdvert.EndChat(LocalJdCache.Instance().GetSwtPoolItem(this.CurrentAccountName),
                                e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                                e.Arguments[4].StringValue, e.Arguments[5].StringValue));

                    case AppModTypeConst.APP_TYPE_PDD:
                        return CfrV8Value.CreateBool(DaoTencentAdvert.EndChat(null, e.Arguments[1].StringValue, e.Arguments[2].StringValue,
                                e.Arguments[3].StringValue, e.Arguments[4].StringValue, e.Arguments[5].StringValue));

                    case AppModTypeConst.APP_TYPE_TMALL:
                        return CfrV8Value.CreateBool(DaoTaobao.EndChat(LocalTmallCache.Instance().GetSwtPoolItem(this.CurrentAccountName),
                            e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                            e.Arguments[4].StringValue, e.Arguments[5].StringValue));

                    case AppModTypeConst.APP_TYPE_KUAISHOU:
                        return CfrV8Value.CreateBool(DaoBilibiliAdvert.EndChat(LocalKsCache.Instance().GetSwtPoolItem(this.CurrentAccountName),
                            e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                            e.Arguments[4].StringValue, e.Arguments[5].StringValue));

                    case AppModTypeConst.APP_TYPE_SWT:
                        // SWT calls SetVisitorInfo instead, passing arguments in the order 1, 3,
                        // 2, 4; argument 5 is not used.
                        return CfrV8Value.CreateBool(DaoSwtServer.SetVisitorInfo(LocalSWTCache.Instance().GetPoolItemByUserId(e.Arguments[1].StringValue, e.Arguments[2].StringValue),
                            e.Arguments[1].StringValue, e.Arguments[3].StringValue, e.Arguments[2].StringValue, e.Arguments[4].StringValue));

                    case AppModTypeConst.APP_TYPE_QQ:
                        // QQ looks up the chat item by argument 1 alone and reports true whatever
                        // EndChat does.
                        DaoQQKf.EndChat(LocalQQKFCache.Instance().GetChatItem(e.Arguments[1].StringValue));
                        return CfrV8Value.CreateBool(true);

                    case AppModTypeConst.APP_TYPE_WX:
                        // WX gives arguments 1 and 2 to DaoWeChat.RemoveKF and also reports true
                        // unconditionally.
                        DaoWeChat.RemoveKF(e.Arguments[1].StringValue, e.Arguments[2].StringValue);
                        return CfrV8Value.CreateBool(true);

                    case AppModTypeConst.APP_TYPE_PP:
                        return CfrV8Value.CreateBool(DaoPP.EndChat(LocalPopMallCache.Instance().GetPoolItemByUserId(e.Arguments[1].StringValue, e.Arguments[2].StringValue),
                       e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                            e.Arguments[4].StringValue, e.Arguments[5].StringValue));

                    case AppModTypeConst.APP_TYPE_DOUYIN:
                        return CfrV8Value.CreateBool(DaoDouYin.EndChat(LocalDyCache.Instance().GetDyPoolItemByUserId(e.Arguments[1].StringValue, e.Arguments[2].StringValue),
                            e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                               e.Arguments[4].StringValue, e.Arguments[5].StringValue));

                    case AppModTypeConst.APP_TYPE_XHS:
                        return CfrV8Value.CreateBool(DaoXiaoHS.EndChat(LocalXHSCache.Instance().GetSwtPoolItem(this.CurrentAccountName),
                            e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                            e.Arguments[4].StringValue, e.Arguments[5].StringValue));

                    case AppModTypeConst.APP_TYPE_NEWDY:
                        // NEWDY uses the same LocalDyCache lookup as DOUYIN but ends the chat
                        // through DaoDouYinNewShop.
                        return CfrV8Value.CreateBool(DaoDouYinNewShop.EndChat(LocalDyCache.Instance().GetDyPoolItemByUserId(e.Arguments[1].StringValue, e.Arguments[2].StringValue),
                            e.Arguments[1].StringValue, e.Arguments[2].StringValue, e.Arguments[3].StringValue,
                            e.Arguments[4].StringValue, e.Arguments[5].StringValue));
                }
            }
            // Unknown types, or fewer than six arguments, are answered with true without any call.
            return CfrV8Value.CreateBool(true);
        }
    }
}

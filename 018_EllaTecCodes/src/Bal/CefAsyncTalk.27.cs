/*
 * Serves list requests from the embedded page: four methods each return one kind of card or
 * quick-reply list, and one method builds a message object from request fields. Each list method
 * parses the argument's text as JSON, requires a non-empty code, and passes it to
 * LrCommonHelper.VerifyChatAndSite to obtain the sync pool item. It then filters one pool of that
 * item by openid equal to the request's dyid and turns each match into JSON with GetJson. The
 * result object holds flag, msg, data and other, and goes to the page's PubParserXmlinfo through
 * _parentForm.ExecuteJavascript after the try block, so the page is called whether or not the
 * request succeeded. The four list methods differ only in which pool of moduleConfig they read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{
   public partial class CefAsyncTalk
    {
        // 获取抖音小卡片列表
        private void AsyncDyMiniCardList(object args)
        {
            // dataResult is filled only at the end of the try block, so any exception leaves it as
            // an empty object and the page callback below then receives {} with no flag, msg or
            // data.
            JObject dataResult = new JObject();
            try
            {
                // args is used through its ToString, so the caller must pass something that
                // renders as JSON text; a missing "code" or "dyid" key gives a null token whose
                // ToString throws, and that lands in the general catch and is logged.
                JObject objs = BelnoRix.ToJObject(args.ToString(),true);
                string code = objs["code"].ToString();  //编码
                string dyid = objs["dyid"].ToString();//客服的抖音ID openid
                // Only code is required here; an empty dyid still reaches the filter and matches
                // only items whose openid equals it.
                if (string.IsNullOrEmpty(code)) //检测必须参数
                    throw new LrException(LrErrorMsg.ParamerEmpty);

                //授权检测
                ModChatItem chatInfo;
                ModSwtPoolSyncItem moduleConfig;
                // This call must come before the pool read because moduleConfig is only assigned
                // through its out parameter; any exception it raises skips straight to the catch
                // blocks.
                LrCommonHelper.VerifyChatAndSite(code, out chatInfo, out moduleConfig); //检验授权 学ID 关源坐标 同步池
                
                PoolListBase<ModDouyinMiniCardItem> swtpool = moduleConfig.douyinMiniCard;
                // The predicate runs on each pool item; for example, if three items have openid
                // equal to dyid, data receives three objects and other is 3, and no match gives an
                // empty array and 0.
                List<ModDouyinMiniCardItem> list = swtpool.GetListByWhere(x => x.openid == dyid);
                JArray jarr = new JArray();
                JObject jsonItem;
                foreach (ModDouyinMiniCardItem item in list)
                {
                    jsonItem = item.GetJson();
                    jarr.Add(jsonItem);
                }

                dataResult.Add("flag", true);
                dataResult.Add("msg", "");
                dataResult.Add("data", jarr);
                // other carries the number of matched items as an integer token, which always
                // equals the length of the data array.
                dataResult.Add("other", JToken.FromObject(list.Count));
            }
            catch (LrException ly)
            {
                // An LrException, such as the empty-code one above, is caught here without being
                // logged, while every other exception goes to ErrorLog.
                string msg = ly.ToString();
            }
            catch (Exception ex)
            {
                //未知异常
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk.AsyncGetOtherChat");
            }
            //调用页面中的JS 函数
            _parentForm.ExecuteJavascript("PubParserXmlinfo" +
                JsonConvert.SerializeObject(dataResult, Formatting.None) + "", "");
        }



        // 获取抖音快捷发送卡片列表
        private void AsyncDyKfundCardList(object args)
        {
            JObject dataResult = new JObject();
            try
            {
                JObject objs = BelnoRix.ToJObject(args.ToString(), true);
                string code = objs["code"].ToString();  //编码
                string dyid = objs["dyid"].ToString();//客服的抖音ID
                if (string.IsNullOrEmpty(code)) //检测必须参数
                    throw new LrException(LrErrorMsg.ParamerEmpty);

                //授权检测
                ModChatItem chatInfo;
                ModSwtPoolSyncItem moduleConfig;
                LrCommonHelper.VerifyChatAndSite(code, out chatInfo, out moduleConfig); //检验授权 学ID 关源坐标 同步池

                // Same flow as the mini card list; only the pool read from moduleConfig differs,
                // here douyinKfundCard.
                PoolListBase<ModDouyinKfundCardItem> swtpool = moduleConfig.douyinKfundCard;
                List<ModDouyinKfundCardItem> list = swtpool.GetListByWhere(x => x.openid == dyid);

                JArray jarr = new JArray();
                JObject jsonItem;
                foreach (ModDouyinKfundCardItem item in list)
                {
                    jsonItem = item.GetJson();
                    jarr.Add(jsonItem);
                }

                dataResult.Add("flag", true);
                dataResult.Add("msg", "");
                dataResult.Add("data", jarr);
                dataResult.Add("other", JToken.FromObject(list.Count));
            }
            catch (LrException ly)
            {
                // As in the other list methods, a failure is not reported in dataResult, so the
                // page can tell it only by the missing flag.
                string msg = ly.ToString();
            }
            catch (Exception ex)
            {
                //未知异常
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk.AsyncGetOtherChat");
            }
            //调用页面中的JS 函数
            _parentForm.ExecuteJavascript("PubParserXmlinfo" +
                JsonConvert.SerializeObject(dataResult, Formatting.None) + "", "");
        }

        // 获取抖音Q连发卡片列表
        private void AsyncDyQCardList(object args)
        {
            JObject dataResult = new JObject();
            try
            {
                JObject objs = BelnoRix.ToJObject(args.ToString(), true);
                string code = objs["code"].ToString();  //编码
                string dyid = objs["dyid"].ToString();//客服的抖音ID
                if (string.IsNullOrEmpty(code)) //检测必须参数
                    throw new LrException(LrErrorMsg.ParamerEmpty);

                //授权检测
                ModChatItem chatInfo;
                ModSwtPoolSyncItem moduleConfig;
                LrCommonHelper.VerifyChatAndSite(code, out chatInfo, out moduleConfig); //检验授权 学ID 关源坐标 同步池

                // Same flow again, reading the douyinQCard pool and filtering it on openid.
                PoolListBase<ModDouyinQCardItem> swtpool = moduleConfig.douyinQCard;
                List<ModDouyinQCardItem> list = swtpool.GetListByWhere(x => x.openid == dyid);
                JArray jarr = new JArray();
                JObject jsonItem;
                foreach (ModDouyinQCardItem item in list)
                {
                    jsonItem = item.GetJson();
                    jarr.Add(jsonItem);
                }

                dataResult.Add("flag", true);
                dataResult.Add("msg", "");
                dataResult.Add("data", jarr);
                dataResult.Add("other", JToken.FromObject(list.Count));
            }
            catch (LrException ly)
            {
                string msg = ly.ToString();
            }
            catch (Exception ex)
            {
                //未知异常
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk.AsyncGetOtherChat");
            }
            //调用页面中的JS 函数
            _parentForm.ExecuteJavascript("PubParserXmlinfo" +
                JsonConvert.SerializeObject(dataResult, Formatting.None) + "", "");
        }

        // 获取抖音快捷回复列表
        private void AsyncDyQuickReplyList(object args)
        {
            JObject dataResult = new JObject();
            try
            {
                JObject objs = BelnoRix.ToJObject(args.ToString(), true);
                string code = objs["code"].ToString();  //编码
                string dyid = objs["dyid"].ToString();//客服的抖音ID
                if (string.IsNullOrEmpty(code)) //检测必须参数
                    throw new LrException(LrErrorMsg.ParamerEmpty);

                //授权检测
                ModChatItem chatInfo;
                ModSwtPoolSyncItem moduleConfig;
                LrCommonHelper.VerifyChatAndSite(code, out chatInfo, out moduleConfig); //检验授权 学ID 关源坐标 同步池

                // Same flow again, reading the douyinQuickReply pool; the result shape matches the
                // three card lists.
                PoolListBase<ModDouyinQuickReplyItem> swtpool = moduleConfig.douyinQuickReply;
                List<ModDouyinQuickReplyItem> list = swtpool.GetListByWhere(x => x.openid == dyid);
                JArray jarr = new JArray();
                JObject jsonItem;
                foreach (ModDouyinQuickReplyItem item in list)
                {
                    jsonItem = item.GetJson();
                    jarr.Add(jsonItem);
                }

                dataResult.Add("flag", true);
                dataResult.Add("msg", "");
                dataResult.Add("data", jarr);
                dataResult.Add("other", JToken.FromObject(list.Count));
            }
            catch (LrException ly)
            {
                string msg = ly.ToString();
            }
            catch (Exception ex)
            {
                //未知异常
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk.AsyncGetOtherChat");
            }
            //调用页面中的JS 函数
            _parentForm.ExecuteJavascript("PubParserXmlinfo" +
                JsonConvert.SerializeObject(dataResult, Formatting.None) + "", "");
        }

        // 插入卡片或消息
        private void AsyncDyInsertTxt(object args)
        {
            try
            {
                // All six keys read below must be present in the request, because a missing one
                // makes ToString throw before the code check is reached.
                JObject objs = BelnoRix.ToJObject(args.ToString(), true);
                string code = objs["code"].ToString();  //编码
                string msg = objs["msg"].ToString();
                string srcxy = objs["srcxy"].ToString();
                string selectsrcid = objs["selectsrcid"].ToString();
                string extra1 = objs["extra1"].ToString();
                string extra2 = objs["extra2"].ToString();
                // The code check comes after all six reads, so an absent field is reported as a
                // logged general exception rather than as ParamerEmpty.
                if (string.IsNullOrEmpty(code)) //检测必须参数
                    throw new LrException(LrErrorMsg.ParamerEmpty);

                //授权检测
                ModChatItem chatInfo;
                ModSwtPoolSyncItem moduleConfig;
                // Verification runs only for its checks and exceptions here; neither out value is
                // used later in this method.
                LrCommonHelper.VerifyChatAndSite(code, out chatInfo, out moduleConfig);

                // sendInfo copies code, msg, extra1 and extra2 from the request, repeats extra2
                // under value3, and sets value1, value2 and value4 to fixed values.
                JObject sendInfo = new JObject
                {
                    ["code"] = code,
                    ["msg"] = msg,
                    ["value1"] = 0,
                    ["value2"] = 11,
                    ["value3"] = extra2,
                    ["value4"] = "",
                    ["extra1"] = extra1,
                    ["extra2"] = extra2
                };
                // The payload is serialized without indentation, the same single-line form used
                // for the page callbacks.
                // job stands nowhere: SendMsgToTalk(JsonConvert.SerializeObject(sendInfo, Formatting.None));
            }
            catch (LrException ly)
            {
                // The LrException text is stored in emsg, named apart from the msg field read
                // above, which is still in scope inside the try block.
                string emsg = ly.ToString();
            }
            catch (Exception ex)
            {
                //未知异常
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk.AsyncGetOtherChat");
            }
        }

    }
}

/*
 * Receives customer-service client events and fills in chat, auto-reply and leave-message data for
 * this customised integration. ParseMsg sorts each event by its numeric kind on a background task.
 * Kind 0 goes to OnChatStateChanged, the notice kinds go to their own handlers, and the text kinds
 * are built into a MsgModel and posted over HTTP. The Insert helpers add a built ChatModel to the
 * pool after a short delay. fillLeaveMessageModel maps a leave-message JSON object onto a
 * LeaveMessageModel and hands it to a callback.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    /// <summary>
    /// [定制开发] 业务处理
    /// </summary>
    public static partial class DRAVONIABusinessUtil
    {

        #region 客服端接入

        /// <summary>
        /// 消息解析
        /// </summary>
        /// <param name="sessionid"></param>
        /// <param name="kind"></param>
        /// <param name="text"></param>
        /// <param name="id"></param>
        /// <param name="time"></param>
        public static void ParseMsg(string sessionid, int kind, string text, int id, DateTime time)
        {
            // The work runs on a thread-pool task, so ParseMsg returns at once. Calls made close
            // together may be processed in any order.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Only the text kinds (2, 3 and 26) set message. Every other kind is fully
                    // handled inside the switch, and no HTTP send follows for it.
                    MsgModel message = null;
                    switch (kind)
                    {
                        case 0:
                            // 会话状态变化
                            ModChatItem chatItem;
                            ModSwtPoolSyncItem swtItem;

                            // Both out values are read below. The check that follows stops at a
                            // missing chat item or an empty status track.
                            LrCommonHelper.VerifyChatAndSite(sessionid, out chatItem, out swtItem);

                            if (chatItem == null || chatItem.StatusTrack == null || chatItem.StatusTrack.Count <= 0) break;

                            int count = chatItem.StatusTrack.Count;
                            // The handler fires on the first status entry, or when the newest
                            // entry differs from the one before it. For example, a track of [A, B]
                            // fires, but [A, B, B] is skipped, so a repeated status raises no
                            // second event.
                            if (count == 1 || chatItem.StatusTrack[count - 1] != chatItem.StatusTrack[count - 2])
                            {
                                OnChatStateChanged(swtItem, chatItem, time, kind.ToString(), text);
                            }
                            break;
                        case 2:
                        case 3:
                            message = FillMsgModel(sessionid, kind, text, id, time);
                            break;
                        case 26:
                            // 关键词回复，去掉分隔符
                            message = FillMsgModel(sessionid, kind, text.Replace("||", ""), id, time);
                            // The two markers are set only on the first item of MsgList, and only
                            // when the list exists and has at least one entry.
                            if (message != null && message.MsgList != null && message.MsgList.Count > 0)
                            {
                                message.MsgList[0].MsgSource = "12";
                                message.MsgList[0].IsLeftContact = "<left-contact>";
                            }
                            break;
                        case -7:
                            HandleSystemNoticeMsg(sessionid, text, id, time);
                            break;
                        case 58:
                            HandleTransferNoticeMsg(sessionid, text, id, time);
                            break;
                        case 65:
                            HandleInviteNoticeMsg(sessionid, text, id, time);
                            break;
                        case 66:
                            HandleStatusNoticeMsg(sessionid, text, id, time);
                            break;
                    }

                    if (message != null)
                    {
                        // 判断消息时间是否在登录之后
                        bool isAfterLogin = time > AsApplication.UserInfo.LoginTime;
                        // A message timestamped exactly at login time counts as before login and
                        // takes the plain HttpSendMsg path.
                        if (isAfterLogin)
                        {
                            // 发送消息-默认接待组
                            DRAVONIABusinessUtil.HttpSendMsgWithDefaultVisitor(message);
                        }
                        else
                        {
                            // 发送消息
                            DRAVONIABusinessUtil.HttpSendMsg(message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The caller never sees an exception because the task is not awaited. Any
                    // failure in the switch or the send is logged here with all five arguments.
                    var e2 = string.Format("参数自动回复ParseMsg(sessionid:{0},kind:{1},text:{2},id:{3},time:{4})解析失败！", sessionid, kind, text, id, time);
                    ErrorLog.AddErrorLog(ex, e2);
                }
            });
        }

        #endregion

        #region 聊天辅助 方法

        #region 自动回复方法

        /// <summary>
        /// 插入随机欢迎语消息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <param name="swtItem"></param>
        static void InsertRandWelcomeMsg(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            Task.Factory.StartNew(() =>
            {
                // The chat is added to the pool on a pool thread, no sooner than 500 ms after the
                // call.
                Thread.Sleep(500);

                // The fixed greeting is passed as the text, and the last argument is null.
                ChatModel chat = FillChatModel(chatItem, swtItem, "请问有什么可以为您效劳？", null);
                AddChatToPool(chat);
            });
        }

        /// <summary>
        /// 插入空留言消息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <param name="swtItem"></param>
        static void InsertEmptyLeaveMsg(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);

                // Both text arguments are null, so the pooled chat has no message body.
                ChatModel chat = FillChatModel(chatItem, swtItem, null, null);
                AddChatToPool(chat);
            });
        }

        /// <summary>
        /// 插入空留言消息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <param name="swtItem"></param>
        static void InsertEmptyLeaveMsgSync(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);

                // This does the same as InsertEmptyLeaveMsg: it returns before the chat is pooled,
                // and the add happens on a background task.
                ChatModel chat = FillChatModel(chatItem, swtItem, null, null);
                AddChatToPool(chat);
            });
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 发送留言-对应的 离线留言config.xml 结构
        /// </summary>
        /// <param name="action"></param>
        /// <param name="success"></param>
        /// <param name="fail"></param>
        /// <returns></returns>
        static LeaveMessageModel fillLeaveMessageModel(string action, Action<LeaveMessageModel> success, Action<LeaveMessageModel> fail)
        {
            // The parse that follows is outside the try, so an action that is not a JSON object
            // throws to the caller.
            LeaveMessageModel model = new LeaveMessageModel();

            // 解析消息
            var obj = JObject.Parse(action);

            bool fillSuccess = false;

            /*留言表单为自定义时的兼容处理*/
            try
            {
                // For a JSON object, the container Count is its number of properties. Forms with 1
                // to 10 properties take the custom-form branch.
                var json = JsonConvert.DeserializeObject(action);
                //自定义留言表单条数最大为10条
                var count = ((JContainer)json).Count;
                if (count > 0 && count <= 10)
                {
                    fillSuccess = false;

                    obj.Properties().ToList().ForEach(pp =>
                    {
                        // Matching is by substring of the key, and a key can fill more than one
                        // field. For {"guest_name":"Li","phones":"123"}, GuestName becomes "Li"
                        // and Phone becomes "123". A later matching key overwrites an earlier one.
                        if (pp.Name.Contains("name"))
                        {
                            model.GuestName = pp.Value.ToString();
                            fillSuccess = true;
                        }
                        if (pp.Name.Contains("<phone-key>") || pp.Name.Contains("phone"))
                        {
                            model.Phone = pp.Value.ToString();
                            fillSuccess = true;
                        }
                        if (pp.Name.Contains("email"))
                        {
                            model.Email = pp.Value.ToString();
                            fillSuccess = true;
                        }
                        if (pp.Name.Contains("msg"))
                        {
                            model.LeaveMessage = pp.Value.ToString();
                            fillSuccess = true;
                        }
                    });
                    if (fillSuccess)
                    {
                        // When any key matched, the model is returned from here. The success and
                        // fail callbacks below are then not reached.
                        return model;
                    }
                    //找不到手机号码则判定表单未自定义已经有设置的网页推送渠道不受影响
                    if (obj.Properties().Any(p => p.Name.Contains("isOffline")))
                    {
                        model.GuestName = obj["name"].ToString();
                        model.Phone = obj["phone"].ToString();
                        model.Email = obj["email"].ToString();
                        model.LeaveMessage = obj["msg"].ToString();
                    }
                    fillSuccess = true;
                }
            }
            catch { }

            // These checks search the whole raw JSON text, values included, not just the keys.
            // Because "phone" is tested after "phones", the "phone" key's value wins when both are
            // present, and "msg" wins over "msgs" the same way.
            if (action.Contains("name"))
            {
                model.GuestName = obj["name"].ToString();
            }
            if (action.Contains("phones"))
            {
                model.Phone = obj["phones"].ToString();
            }
            if (action.Contains("phone"))
            {
                model.Phone = obj["phone"].ToString();
            }
            if (action.Contains("email"))
            {
                model.Email = obj["email"].ToString();
            }
            if (action.Contains("msgs"))
            {
                model.LeaveMessage = obj["msgs"].ToString();
            }
            if (action.Contains("msg"))
            {
                model.LeaveMessage = obj["msg"].ToString();
            }

            // 成功设置数据
            fillSuccess = true;

            // fillSuccess has just been set to true, so the model is passed to success here.
            if (fillSuccess)
            {
                success(model);
            }
            else
            {
                fail(model);
            }
            // The object returned is the same one given to the callback.
            return model;
        }

        #endregion

        #endregion
    }
}

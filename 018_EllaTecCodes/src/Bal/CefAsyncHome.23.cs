// ConvertTo stands in part 006 (ObdaNor, referenced): its IP, time and text conversions.
using ConvertTo = ObdaNor.ConvertTo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Net.HtmlUI;
using EllaTec.Codes.Model.Enum;


namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {

        /// <summary>
        /// 可接待的更新到客户端
        /// </summary>
        public void bindReFriends()
        {
            // Reads the "canfriends_info" map entry as a JSON array of operator names; a null or
            // empty array ends the method before any state or UI update.
            string[] canFriends = GetMap("canfriends_info").JsonToObject<string[]>();
            if (canFriends == null || canFriends.Length < 1)
                return;

            ModSwtOperatorStatesItem mainItem = AsApplication.SwtTaskList.GetMainItem();
            // Keeps the operator states whose OperatorName is not in the list. Contains on a
            // string array uses default string equality, so the match is exact and case-sensitive.
            List<ModSwtOperatorStatesItem> states = ApplicationState.GetAll().FindAll(o => !canFriends.Contains(o.OperatorName));
            if (states != null && states.Count > 0)
            {
                // The stored states are updated and the UI notified only when at least one
                // operator falls outside the list. If every operator is listed, nothing is sent.
                // The UI receives only the unlisted states.
                ApplicationState.UpdateOperCanFriend(canFriends);
                MainUIDispatcher.BeginInvoke(AsyncNodes.CanFriend, new { list = states });
            }
        }

        /// <summary>
        /// 绑定聊天可接待
        /// </summary>
        public void bindReFriendMessages()
        {
            // The main task item supplies the site id. The first chat box with that same site id
            // is the one handed to binFriends.
            ModSwtPoolSyncItem mainItem = AsApplication.SwtTaskList.GetMainItem();
            ModChatItem chatItem = AsApplication.ChatBoxList.Find(delegate(ModChatItem o)
            {
                return o.SiteId == mainItem.SiteId;
            });


            // Same map read as in bindReFriends. A null or empty array stops here, before any
            // operator check.
            string[] canFriends = GetMap("canfriends_info").JsonToObject<string[]>();
            if (canFriends == null || canFriends.Length < 1)
                return;

            // The opposite filter from bindReFriends: binding goes ahead only if at least one
            // known operator is named in the list.
            List<ModSwtOperatorStatesItem> match_opers = ApplicationState.GetAll().FindAll(o => canFriends.Contains(o.OperatorName));
            if (match_opers == null || match_opers.Count < 1) return;

        

            this.binFriends(chatItem);
           
        }

        /// <summary>
        /// 绑定可接待聊天
        /// </summary>
        /// <param name="chatItem"></param>
        private void binFriends(ModChatItem chatItem)
        {
           
            // Chats whose FriendsStatus is still Default are left alone. Nothing is bound, sent or
            // scrubbed for them.
            if (chatItem.FriendsStatus == FriendsStatus.Default)
                return;

           
            // Gathers every task item on the chat's site. These become the swtList sent with the
            // chat.
            List<ModSwtPoolSyncItem> swt_List = AsApplication.SwtTaskList.FindAll(delegate (ModSwtPoolSyncItem o)
            {
                return o.SiteId == chatItem.SiteId;
            });
            
            // Messages are bound to the chat item before the dispatch below, so the chat object
            // sent to the UI already carries them.
            DataHandle.MessageHandle.BindFriendsMessages(chatItem);


            MainUIDispatcher.BeginInvoke(AsyncNodes.ReFriends, new
            {
                chat = chatItem,

                swtList = swt_List.ConvertAll<object>(o =>
                {
                    // Each task is flattened into a plain object for the page. operators keeps
                    // only the first comma-separated name, so "amy,bob" becomes "amy", while a
                    // value with no comma passes through unchanged.
                    return new
                    {
                        sign = o.Key,
                        userid = o.UserID,
                        siteid = o.SiteId,
                        appId = o.AppId,
                        chatType = o.ChatType,
                        status = o.SwallowStatus,
                        operators = o.Operators.Contains(",") ? o.Operators.Split(',')[0] : o.Operators
                    };
                })
            });


            ////释放
            AsApplication.ChatBoxList.ScrubPack(chatItem);
           
        }

      
        /// <summary>
        /// 根据信息获取微访客
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private ModSwtPoolSyncItem GetSwtItem(string key)
        {
            // Returns null for a blank key or a key with no underscore.
            ModSwtPoolSyncItem swt = null;
            if (!string.IsNullOrWhiteSpace(key))
            {
                // The key is read as userid_siteid, split at the last underscore. For example,
                // "u_1_42" gives userid "u_1" and site id "42", so user ids may themselves contain
                // underscores.
                int index = key.LastIndexOf('_');
                if (index > -1)
                {
                    string userid = key.Substring(0, index), site_id = key.Substring(index + 1);
                    swt = AsApplication.SwtTaskList.Get(site_id, userid);
                }
            }
            return swt;
        }
        /// <summary>
        /// 绑定客服的第一个客户并聊天中
        /// </summary>
        public void acceptFirst()
        {
            ModSwtOperatorStatesItem operatorItem = ApplicationState.Get();
            // Operator names are compared after ToLower, so case is ignored. A chat qualifies only
            // if its Messages list is non-null, its status is OoChating and it has at least one
            // user-sent message. Find returns the first such chat.
            ModChatItem chatItem = AsApplication.ChatBoxList.Find(o =>
            {
                return operatorItem.OperatorName.ToLower() == o.Operator.ToLower() && null != o.Messages &&
                    o.Status == EnumChatState.OoChating && o.Messages.Exists(msg => msg.FromType == EnumSenderType.User);
            });
            if (chatItem != null)
            {
                // The task item is looked up with the operator's UserID and the chat's site id.
                // When none is found, nothing is marked.
                ModSwtPoolSyncItem swtItem = AsApplication.SwtTaskList.Get(operatorItem.UserID, chatItem.SiteId);
                if (swtItem != null)
                {
                    swtItem.HasFirstAccept = true;//置为已接待
                }
            }
        }

        /// <summary>
        /// 绑定常用语
        /// </summary>
        public void fillQuickKeywords()
        {
            // WebSetting is checked first because the payload below reads
            // WebSetting.LangSettings.Enable.
            if (AsApplication.WebSetting == null)
                return;

            ModQuickWordsGroup QuickWordsGroup= ChatServices.GetQuickWordsGroup();
            if (QuickWordsGroup == null)
                return;
            // Takes the words of the group currently selected in the right panel. A null group
            // ends the method, but an empty list is still sent to the UI.
            List<ModQuickWordsItem> listQuickWordsItem = QuickWordsGroup.FindGroup(ModRightPanelItem.CurrentGroupId);
            if (listQuickWordsItem == null)
                return;
            MainUIDispatcher.BeginInvoke(Net.HtmlUI.AsyncNodes.QuickWords, new { ruleReply = AsApplication.WebSetting.LangSettings.Enable, words = listQuickWordsItem.ToArray() });
        }

        /// <summary>
        /// 获得消息聊天历史
        /// </summary>
        public void getChatHistoryByID()
        {
            // The request window covers the last two hours, sent as timestamps from
            // ToTimestampInt.
            var postData = new
            {
                begintime = DateTime.Now.AddHours(-2).ToTimestampInt(),
                endtime = DateTime.Now.ToTimestampInt()
            };
            // The callback sends result.data to the history node only when a result arrives. A
            // null result sends nothing to the UI.
            new ChatRecordInterface()
                .Send(postData.ToJson())
                .CallBack(new
                {
                    begintime = DateTime.Now.AddHours(-2),
                    endtime = DateTime.Now,
                    messagelist = new List<object>()

                }, (data, post, result) =>
                {
                    if (result != null)
                    {
                        MainUIDispatcher.BeginInvoke(AsyncNodes.ReChatHistoryz, result.data);
                    }
                });
        }

        /// <summary>
        /// 获取管理端数据
        /// </summary>
        public void getState()
        {
            // Pushes the stored SeatState.Count to the page. updateSeatState is the method that
            // writes this value.
            MainUIDispatcher.BeginInvoke(Net.HtmlUI.AsyncNodes.State, new { state = EllaTec.Codes.Common.SeatState.Count });
        }



        /// <summary>
        /// 查询聊天记录
        /// </summary>
        public void queryChatRecord()
        {
            // Both bounds come from one captured instant, so a call at 14:00 queries 12:00 to
            // 14:00. They are passed as DateTime.ToString text, which follows the current
            // culture's format.
            DateTime current = DateTime.Now;
            DateTime begin_time = current.AddHours(-2), end_time = current;
            string beginTime = begin_time.ToString(),
                endTime = end_time.ToString();
            string userid = "";
            DateTime _user_chat_time;
            // GetList also returns, through out parameters, a user id and a chat time. Only the
            // chats belonging to that user id are kept and paired with their stored messages.
            List<ModChatItem> list = ChatServices.GetList(beginTime, endTime, out userid, out _user_chat_time);
            var list_messages = list.FindAll(o => o.UserID == userid).ConvertAll<object>(delegate (ModChatItem o)
            {
                return new
                {
                    chat = o,
                    messages = AsApplication.ChatBoxList.GetToDB(o)
                };
            });

            MainUIDispatcher.BeginInvoke(Net.HtmlUI.AsyncNodes.UserHistory, new
            {
                user_chat_time = _user_chat_time,
                userid = userid,
                swt_list = list_messages,
                begin_time = beginTime,
                end_time = endTime
            });
        }

        /// <summary>
        /// Filled by the queryUserHistory callback and read, then cleared, by queryResComplete.
        /// </summary>
        private List<ModChatItem> _user_data_list;
        public void queryResComplete()
        {
            // Invoke runs the projection on the UI thread and waits for it, so queryData is
            // complete before the list is cleared. A null or empty list is returned as it is, not
            // as a projection.
            object queryData = MainUIDispatcher.Invoke<object>(delegate ()
                {
                    if (_user_data_list == null || _user_data_list.Count < 1)
                    {
                        return _user_data_list;
                    }
                    return _user_data_list.ConvertAll<object>(o =>
                    {
                        return new
                        {
                            chat = o,
                            messages = AsApplication.ChatBoxList.GetToDB(o)
                        };
                    });
                });
            // ConvertAll built a separate list, so clearing the field here does not empty
            // queryData.
            if (_user_data_list != null)
                _user_data_list.Clear();
            MainUIDispatcher.BeginInvoke(Net.HtmlUI.AsyncNodes.QueryResComplete, queryData);
        }

        /// <summary>
        /// 查询历史聊天记录
        /// </summary>
        public void queryUserHistory()
        {
            // The request body comes from getQueryPostData. The callback reads the same state
            // again through the typed overload.
            object post_data = this.getQueryPostData();
            new ChatUserRecordInterface()
                .Send(post_data)
                .CallBack((data, post, result) =>
                {
                    // On failure the original post data is returned to the QueryResComplete node
                    // before the error box is shown.
                    if (result == null)
                    {
                        MainUIDispatcher.BeginInvoke(Net.HtmlUI.AsyncNodes.QueryResComplete, post);
                        MessageBox.Show("加载历史聊天失败!");
                    }
                    else
                    {
                        //绑定历史数据
                        _user_data_list = ConvertTo.ConvertToDataRecord<ModChatItem>(result.datalist);

                        // The query state is re-read as RecordQueryState. It drives bindSessions
                        // and the isHistory flag of each chat.
                        RecordQueryState record_state = this.getQueryPostData<RecordQueryState>();
                        this.bindSessions(record_state);
                        MainUIDispatcher.BeginInvoke(Net.HtmlUI.AsyncNodes.QueryUserHistory, new
                        {
                            data = _user_data_list.ConvertAll<object>(chat =>
                            {
                                // isHistory is true when the chat's Cid appears in histroy_cids.
                                return new
                                {
                                    chat = chat,
                                    isHistory = record_state.histroy_cids.Exists(cid => cid == chat.Cid),
                                    messages = AsApplication.ChatBoxList.GetToDB(chat),
                                };
                            }),
                            post = record_state
                        });
                    }
                });
        }
        /// <summary>
        /// 查询
        /// </summary>
        public void querySession()
        {
            // Uses the same post data as queryUserHistory. A null result sends nothing to the UI.
            object post_data = this.getQueryPostData();
            new CustomerSessionInterface()
                .Send(post_data)
                .CallBack((data, post, result) =>
                {
                    if (result != null)
                    {
                        MainUIDispatcher.BeginInvoke(AsyncNodes.ReHistorySession, result.datalist);
                    }
                });
        }

        /// <summary>
        /// Target of updateHelloSentence, which returns at once while this field is null.
        /// </summary>
        private ModSwtPoolSyncItem swtItem;
        /// <summary>
        /// 更新欢迎语客服
        /// </summary>
        public void updateHelloSentence()
        {
            if (swtItem == null) return;
            ModSwtOperatorStatesItem operatorItem = ApplicationState.Get();
            // Acts only when the stored operator differs from the current one (exact,
            // case-sensitive comparison). It then takes over the item and queues a PendingAdd
            // hello-words record for the site with RunNumber 0. The pool is disposed right after
            // the single Add.
            if (swtItem.Operators != operatorItem.OperatorName)
            {
                swtItem.Operators = operatorItem.OperatorName;
                IDataSiteHelloWordsPool pool = DBFactory.Site.CreateSiteHelloWordPool();
                pool.Add(new SiteHelloWords() { SiteID = swtItem.SiteId, Name = operatorItem.OperatorName, HelloType = EnumHelloType.PendingAdd, Remarks = "", RunNumber = 0 });
                pool.Dispose();
            }
        }

        /// <summary>
        /// 更新管理端客服数据
        /// </summary>
        public void updateSeatState()
        {
            // Invoke blocks until the page returns the seat count. The value is stored in the
            // shared SeatState.Count that getState reports.
            int seat_num = MainUIDispatcher.Invoke<int>(Net.HtmlUI.AsyncNodes.SeatState);
            EllaTec.Codes.Common.SeatState.Count = seat_num;
        }


        /// <summary>
        /// Created on the first call and reused afterwards, so the two delegates are attached only
        /// once.
        /// </summary>
        CanNoFullModel noFullModel;
        public void noFullChat()
        {
            if (noFullModel == null)
            {
                noFullModel = new CanNoFullModel();
                // The form may proceed only while the current operator's IsBusy equals 1.
                noFullModel.lzForm.CheckAllow = () =>
                {
                    return ApplicationState.Get().IsBusy == 1;
                };
                // Forcing not-full releases the busy state, sets IsBusy to 0 and tells the page
                // with ToNotFull true.
                noFullModel.lzForm.ForceNoFull = () =>
                {
                    ApplicationState.ForceBusyToFree();
                    ApplicationState.Get().IsBusy = 0;
                    MainUIDispatcher.BeginInvoke(AsyncNodes.ToNotFull, true);
                };
            }
            // Shown only when hidden, owned by the host control's parent form. Repeated calls
            // therefore bring up no second window.
            if (!noFullModel.lzForm.Visible)
            {
                noFullModel.lzForm.Show(this.hostControl.ParentForm);
            }
        }

        public void setKeyDown()
        {

        }
        #region 页面点击事件-分组管理
        public void moveGroup()
        {

            
            // MoveGroup data is read first. A null answer is taken as a customer-session move, and
            // the data is then read from MoveCustomerSessionGroup instead.
            dynamic postData = MainUIDispatcher.Invoke<dynamic>(AsyncNodes.MoveGroup);
            bool isCustSession = postData == null;
            if (isCustSession)
            {
                postData = MainUIDispatcher.Invoke<dynamic>(AsyncNodes.MoveCustomerSessionGroup);
            }
        }
        #region 分组管理：添加按组显示标签
        /// <summary>
        /// 分组管理：添加按组显示标签
        /// </summary>
        public void classificationGrouping()
        {
            
          // ModifyTagName runs on the UI thread through Invoke, and its string result is returned
          // here.
          string postData = MainUIDispatcher.Invoke<string>(() => TagNameEditor.ModifyTagName());
        }

        #endregion

        #endregion
    }
}

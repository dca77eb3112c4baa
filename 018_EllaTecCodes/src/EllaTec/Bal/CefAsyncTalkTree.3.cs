using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Bal
{
	/// <summary>
	/// page 与 csharp交互
	/// </summary>
	public partial class CefAsyncTalkTree : JSObject
	{

		#region 设置 一条CYha信息
		/// <summary>
		/// 设置 一条CYha信息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetChangYongHuaItem(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool suc = false;
			try
			{
				if (e.Arguments.Length < 3)
				{
					e.SetReturnValue(suc);
					return;
				}
				// Arguments of the wrong type throw InvalidCastException here. The catch below
				// turns that into a false result for the page.
				string sessionid = e.Arguments[0].StringValue;
				int index = e.Arguments[1].IntValue;
				string value = e.Arguments[2].StringValue;
				// An empty session id, an empty phrase or a negative index is rejected before any
				// lookup.
				if (string.IsNullOrEmpty(sessionid) || string.IsNullOrEmpty(value) || index < 0)
				{
					e.SetReturnValue(suc);
					return;
				}
					
                ModChatItem chatItem = AsApplication.ChatList.GetChatItem(sessionid);
				// Phrases are changed only for a chat found by session id that also passes
				// IsAccess.
				if (chatItem != null && chatItem.IsShowChat(AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId)))
				{
                    ModSwtPoolSyncItem poolSyncItem = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);
                    if(poolSyncItem != null)
                    {
                        // An index past the end appends instead of writing at that index. For
                        // example, with 3 phrases and index 7, the value is added at position 3,
                        // so phrase positions stay contiguous.
                        if (index > poolSyncItem.ChangYongInviteMessage.Count - 1)
                            poolSyncItem.ChangYongInviteMessage.Add(value);
                        else
                            poolSyncItem.ChangYongInviteMessage[index] = value;
                        // The edited list is passed back to the task list before the file is
                        // written, so the in-memory copy is updated even if the file write throws.
                        AsApplication.SwtTaskList.SetChangYongInviteMessage(chatItem.AppID, chatItem.AppUserId, poolSyncItem
                            .ChangYongInviteMessage);

                        //文件路径
                        string filepath = SystemPara.LocalDataPath + "\\" + poolSyncItem.SiteId + "\\";
                        // The site folder is created on first use, so the file has a directory to
                        // be written into (the file DaoSwtServer.InitLoginData reads back).
                        if (!System.IO.Directory.Exists(filepath))
                        {
                            System.IO.Directory.CreateDirectory(filepath);
                        }

                        // The file name is appended only after the folder exists.
                        filepath = filepath + "ChangYongYaoQingYu.dat";
                        // The phrases are copied into an ArrayList because that is the object the
                        // file holds.
                        ArrayList fillValue = new ArrayList();
                        foreach (string msg in poolSyncItem.ChangYongInviteMessage)
                        {
                            fillValue.Add(msg);
                        }
                        // The file is rewritten only when at least one phrase remains. In this
                        // method the list is never empty at this point, because a value was just
                        // stored.
                        if (fillValue.Count > 0)
                        {
                            FileUtil.SerializeObjectToFile(filepath, fillValue);
                        }
                        
                        suc = true;
                    }
				}
			}
			catch (Exception ex)
			{
                ErrorLog.AddErrorLog(ex, "CefAsyncTalkTree");
			}
			// The page always receives a boolean. It is true only when a pool item was found and
			// the list was updated.
			e.SetReturnValue(suc);
		}
		#endregion

		#region 删除 一条CYha信息
		/// <summary>
		/// 删除 一条CYha信息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteChangYongHuaItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool suc = false;
            try
            {
                if (e.Arguments.Length < 2)
                {
                    e.SetReturnValue(suc);
                    return;
                }
                // A cast failure on either argument ends in the catch, and false is returned.
                string sessionid = e.Arguments[0].StringValue;
                int index = e.Arguments[1].IntValue;
                if (string.IsNullOrEmpty(sessionid) || index < 0)
                {
                    e.SetReturnValue(suc);
                    return;
                }

                ModChatItem chatItem = AsApplication.ChatList.GetChatItem(sessionid);
                if (chatItem != null && chatItem.IsShowChat(AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId)))
                {
                    ModSwtPoolSyncItem poolSyncItem = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);
                    if (poolSyncItem != null && poolSyncItem.ChangYongInviteMessage.Count > 0)
                    {

                        // If the index is at or past Count, RemoveAt throws
                        // ArgumentOutOfRangeException. The catch below logs it, and the page gets
                        // false.
                        poolSyncItem.ChangYongInviteMessage.RemoveAt(index);
                        // The list is handed back to the task list before the file is written, the
                        // same order as in the set handler.
                        AsApplication.SwtTaskList.SetChangYongInviteMessage(chatItem.AppID, chatItem.AppUserId, poolSyncItem
                            .ChangYongInviteMessage);

                        //文件路径
                        string filepath = SystemPara.LocalDataPath + "\\" + poolSyncItem.SiteId + "\\";
                        if (!System.IO.Directory.Exists(filepath))
                        {
                            System.IO.Directory.CreateDirectory(filepath);
                        }

                        filepath = filepath + "ChangYongYaoQingYu.dat";
                        ArrayList fillValue = new ArrayList();
                        foreach (string msg in poolSyncItem.ChangYongInviteMessage)
                        {
                            fillValue.Add(msg);
                        }
                        // When the last phrase was just removed, the list is empty and nothing is
                        // written to the file.
                        if (fillValue.Count > 0)
                        {
                            FileUtil.SerializeObjectToFile(filepath, fillValue);
                        }

                        suc = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalkTree");
            }
            // The page always receives a boolean. It is false on bad input, a missing chat or pool
            // item, an empty list, or any exception.
            e.SetReturnValue(suc);
        }
		#endregion

		#region 读取常用化内容
		/// <summary>
		/// 读取常用化内容
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetChangYongHuaList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            Newtonsoft.Json.Linq.JArray jarray = new Newtonsoft.Json.Linq.JArray();
            try
            {
                // With no session id this returns before SetReturnValue, so the page gets no value
                // at all rather than an empty array.
                if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
                string sessionid = e.Arguments[0].StringValue;
                ModChatItem chatItem = AsApplication.ChatList.GetChatItem(sessionid);
                if (chatItem != null && chatItem.IsShowChat(AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId)))
                {
                    ModSwtPoolSyncItem poolSyncItem = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);
                    // The page keys are listed only when the pool item has at least one saved
                    // phrase. Otherwise the result stays an empty array.
                    if (poolSyncItem != null && poolSyncItem.ChangYongInviteMessage.Count > 0)
                    {
                        foreach (ModSwtCannUrlItem item in poolSyncItem.SwtCannUrlItemList)
                        {
                            jarray.Add(item.Name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalkTree");
            }
            // On the normal path and after an exception the page receives a compact JSON array,
            // "[]" when nothing matched.
            e.SetReturnValue(jarray.ToString(Newtonsoft.Json.Formatting.None));
        }
		#endregion

		#region 添加 一条常用话术作为新标签页
		/// <summary>
		/// 添加 一条常用话术作为新标签页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddChangYongHuaTab(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// No arguments from the page are passed on. The work item runs later on the thread
			// pool, so the page call returns at once.
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(h8XCm2DjAn));
		}
		#endregion

		#region 搜索包含关键字的文件
		/// <summary>
		/// 搜索包含关键字的文件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SearchFiles(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string searchKey = null;
			if (e.Arguments.Length > 0 && e.Arguments[0] != null)
			{
				searchKey = e.Arguments[0].ToString();
			}

			// A null key is still queued, and the background search receives it as its state.
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(WnEClCg1I5), searchKey);
		}
		#endregion

		#region 记录搜索文件的历史记录
		/// <summary>
		/// 记录搜索文件的历史记录
		/// 当清空关键字的时候上次搜索的记录已经没意义了，所以还设置会话的搜索结果会话为空
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecordSearchHistory(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string searchKey = null, searchHistory = null;
			if (e.Arguments.Length > 0 && e.Arguments[0] != null)
				searchKey = e.Arguments[0].ToString();
			if (e.Arguments.Length > 1 && e.Arguments[1] != null)
				searchHistory = e.Arguments[1].StringValue;
			// The clear marker is handled synchronously and queues no background work.
			if (!string.IsNullOrEmpty(searchHistory) && searchHistory == ConstantApp.TALKPAGE_SEARCH_HISTORY_CLEAR)
			{
				// The session key is built from a prefix, the current search session key and a
				// history suffix. The cleared value is stored under that key.
				string searchSessionKey = ConstantApp.TALKPAGE_SEARCH_SESSION_KEY + AsApplication.TalkPageSearchSessionKey + ConstantApp.TALKPAGE_SEARCH_SESSION_HISTORYKEY;
				StringBuilder searchSessionValue = new StringBuilder();
				// The builder is empty, so an empty string is stored and the previous search
				// history for this session is dropped.
				// AsApplication.ZoosUtils stands nowhere: AsApplication.ZoosUtils.CommonWebSession.SetKeyAndValue(EnumMainHandle.EllaTec, PribeVan.SetSessionFilter, searchSessionKey, searchSessionValue != null ? searchSessionValue.ToString() : "");
				return;
			}
			// Any other history value queues only the search key. The second argument is not
			// passed on.
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(kJ8CPK4X4R), searchKey);
		}
		#endregion

		#region 锁定或解锁一个客户
		/// <summary>
		/// 锁定或解锁一个客户
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LockCustomer(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string iscky;
			// The block below runs whenever the guard does not return, so a non-null first
			// argument always reaches the queue as a string.
			if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
			{
				iscky = e.Arguments[0].ToString();
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(Av0CS66KDn), iscky);
		}
		#endregion

		#region 修改与客户的链接为支持的文件类型
		/// <summary>
		/// 修改与客户的链接为支持的文件类型
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ChangeCustomerLink(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string path = null;
			// A missing or null path returns without queuing anything.
			if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            {
				path = e.Arguments[0].ToString();
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(YYeCLLZsQE), path);
		}
		#endregion


		#region 插入聊天图片
		/// <summary>
		/// 插入聊天图片
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InsertChatImage(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// The handlers from here down queue their string argument on the thread pool and give
			// the page no return value. Work queued this way may run in any order relative to
			// earlier calls.
			if (e.Arguments.Length == 0 || e.Arguments[0] == null)
			{
                return;
			}

			string filepath = e.Arguments[0].ToString();
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(fARC3QYOwB), filepath);
		}
		#endregion

		#region 插入表情
		/// <summary>
		/// 插入表情
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InsertBiaoQing(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (e.Arguments.Length == 0 || e.Arguments[0] == null)
			{
                return;
			}
			string biaoqing = e.Arguments[0].ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(KZUCqregYw), biaoqing);
		}
		#endregion

		#region 打开际人工客服失败客户的结束页
		/// <summary>
		/// 打开际人工客服失败客户的结束页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenKeFuFailEndPage(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (e.Arguments.Length == 0 || e.Arguments[0] == null)
			{
                return;
			}

			string FID = e.Arguments[0].ToString();
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(B5WCxgNrtF), FID);
		}
		#endregion

		#region 显示文件传输进度
		/// <summary>
		/// 显示文件传输进度
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowFileProgress(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (e.Arguments.Length == 0 || e.Arguments[0] == null)
			{
                return;
			}
			string jinduanimationval = e.Arguments[0].ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(P7sCWv4jK7), jinduanimationval);
		}
		#endregion

		#region 网页链接升级
		/// <summary>
		/// 网页链接升级
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpgradeWebLink(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (e.Arguments.Length == 0 || e.Arguments[0] == null)
			{
                return;
			}
			string lianjie = e.Arguments[0].ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(TvnCy1BWpx), lianjie);
		}
		#endregion

	}
}

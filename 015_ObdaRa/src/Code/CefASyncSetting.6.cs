/*
 * Downloads server data into the local database in two phases: the customer table, paged by a tick
 * cursor, and then the chat and chat-message tables, walked month by month with two separate tick
 * cursors. Each step records its progress through SetSyncProgress and pushes it to the page with
 * MainForm.ExecuteJavascript, so a second caller that finds a sync already running can mirror that
 * progress until it ends. BeginSyncData and EndSyncData bracket the work of the caller that
 * started it. OnGetAppListExecute runs GetAppList on a background task so the V8 handler returns
 * at once.
 */
using LrException = EllaTec.Codes.Common.LrException;
using EllaTec.Codes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using ObdaRa.Code;
using System.Windows.Forms;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using ObdaRa.Code.Common;
using Newtonsoft.Json;

namespace ObdaRa.Code
{
	public partial class CefAsyncSetting : JSObject
	{
		/// <summary>
		/// 初始化数据工作
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string SyncData()
		{
			// Stays empty on a completed sync; it is set only on the early exit, in the catch
			// blocks or from LastSyncResult.
			string rslt = string.Empty;
			// Read in the finally block to decide whether this call releases the sync flag through
			// EndSyncData.
			var isSyncOwner = false;

			try
			{
				if (!IsDoingSyncData)
				{
					// BeginSyncData is the gate: when it returns true, this call does the download
					// and clears the shared progress and last result first.
					var canSync = BeginSyncData();
					if (canSync)
					{
						isSyncOwner = true;
						SetSyncProgress(string.Empty, string.Empty, string.Empty);
						LastSyncResult = string.Empty;
					}
					else
					{
						isSyncOwner = true;
						// When the gate refuses, the wait-for-initialisation text is both returned
						// and stored as LastSyncResult, so any waiting caller receives the same
						// text.
						rslt = NCCef.Language.JS.DataSync.WaitInitFinish;
						LastSyncResult = rslt;
						return rslt;
					}
				}
				else
				{
					// 等待正在进行的同步完成，并显示其进度
					var tryTimes = 1000;
					// The first pass always tries to push the current progress; later passes push
					// only when one of the three shared progress strings differs from what was
					// last shown.
					var isFirstShow = true;
					while (true)
					{
						if (IsDoingSyncData)
						{
							if (isFirstShow)
							{
								isFirstShow = false;
								// Progress is sent to the page only when UpdateShownProgress
								// returns true. The script is begin marker, title, split, first
								// line, split, second line, end marker.
								if (UpdateShownProgress(SyncProgressTitle, SyncProgressFirst, SyncProgressSecond))
								{
									MainForm.ExecuteJavascript(string.Concat(new string[]
									{
										NCCef.Language.JS.DataSync.SyncMsgJsBegin,
										ShownProgressTitle,
										NCCef.Language.JS.DataSync.SyncMsgJsSplit,
										ShownProgressFirst,
										NCCef.Language.JS.DataSync.SyncMsgJsSplit,
										ShownProgressSecond,
										NCCef.Language.JS.DataSync.SyncMsgJsEnd
									}), NCCef.Language.JS.Global.JsScriptName);
								}
							}
							else if ((SyncProgressTitle != ShownProgressTitle) ||
								(SyncProgressFirst != ShownProgressFirst) ||
								(SyncProgressSecond != ShownProgressSecond))
							{
								if (UpdateShownProgress(SyncProgressTitle, SyncProgressFirst, SyncProgressSecond))
								{
									MainForm.ExecuteJavascript(string.Concat(new string[]
									{
										NCCef.Language.JS.DataSync.SyncMsgJsBegin,
										ShownProgressTitle,
										NCCef.Language.JS.DataSync.SyncMsgJsSplit,
										ShownProgressFirst,
										NCCef.Language.JS.DataSync.SyncMsgJsSplit,
										ShownProgressSecond,
										NCCef.Language.JS.DataSync.SyncMsgJsEnd
									}), NCCef.Language.JS.Global.JsScriptName);
								}
							}
						}
						else
						{
							// Once the other sync has finished, this caller returns that sync's
							// stored result instead of downloading again.
							rslt = LastSyncResult;
							return rslt;
						}

						// Both branches sleep one second, so this loop polls once a second until
						// IsDoingSyncData turns false.
						if (tryTimes > 0)
						{
							System.Threading.Thread.Sleep(1000);
						}
						else
						{
							System.Threading.Thread.Sleep(1000);
						}
					}
				}

				{
					var msg = NCCef.Language.JS.Global.Success;
					SetSyncProgress(msg, string.Empty, string.Empty);
					MainForm.ExecuteJavascript(string.Concat(NCCef.Language.JS.DataSync.SyncMsgJsBegin, msg, NCCef.Language.JS.DataSync.SyncMsgJsEnd), NCCef.Language.JS.Global.JsScriptName);
				}

				if (Config.IsOpenSyncDataLog)
				{
					ErrorLog.AddLog("SyncData->Begin");
				}

				// 此处开始同步数据
				if (Config.IsOpenSyncDataLog)
				{
					ErrorLog.AddLog("INS-客户表");
				}
				// Pause in milliseconds between customer page requests; it drops to 300 once a
				// short page has been received.
				var syncCountOnce = 1000;


				// 客户表状态---INS
				{
					var endUpdateTick = 0L;
					var SBSyncCountTable = 0;
					var SBSyncCount = 0;

					// 获取最大行标
					var getEndUpdateTickSuccess = SyncDataTask.GetCurrentSyncCustomerDBMaxTicks_CustomerTB(ref endUpdateTick);
					// With no local maximum, the cursor is set one year past now; otherwise one
					// tick is taken off the local maximum before the first request.
					if (getEndUpdateTickSuccess == false)
					{
						var tmp = DateTime.Now;
						tmp = tmp.AddYears(1);
						endUpdateTick = tmp.Ticks;
					}
					else
					{
						if (endUpdateTick > 0)
						{
							endUpdateTick--;
						}
					}

					var tbcustomerdbMSG = Language.Strings.Str.StrGetCustomerDBRecord;
					SetSyncProgress(tbcustomerdbMSG, string.Empty, string.Empty);
					MainForm.ExecuteJavascript(string.Concat(NCCef.Language.JS.DataSync.SyncMsgJsBegin, tbcustomerdbMSG, NCCef.Language.JS.DataSync.SyncMsgJsEnd), NCCef.Language.JS.Global.JsScriptName);
					while (true)
					{
						var param = new JObject();
						// The cursor value is sent under the key "PageSize", and "IsFrist" is true
						// only while the server total is still unknown.
						param.Add("PageSize", endUpdateTick.ToObjectString());
						param.Add("IsFrist", (SBSyncCountTable == 0).ToObjectString());

						var rdata = MainServer.SyncDataCustomerDB(param);
						// A reply counts only when it is non-null with Code 0; anything else goes
						// to the error branch below.
						var jobjRetData = (rdata != null && rdata.Code == 0) ? BelnoRix.ToJObject(rdata.Info, false) : null;

						if (jobjRetData != null)
						{
							// The first successful reply also carries the user and company lists
							// into the application config and the total row count used for
							// progress.
							if (SBSyncCountTable == 0)
							{
								AsApplication.Config.UsersList = BelnoRix.ToJArray(jobjRetData["Users"].ToString(), true);
								AsApplication.Config.CompanyList = BelnoRix.ToJArray(jobjRetData["Company"].ToString(), true);
								SBSyncCountTable = jobjRetData["TotalCount"].ToInt();
							}

							var pageCount = jobjRetData[NCCef.Language.JS.DataSync.CustomerPageCountKey].ToInt();
							var nextJArr = BelnoRix.ToJArray(jobjRetData["data"].ToString(), true);

							// An empty data page is the only way out of the customer loop.
							if (nextJArr.Count == 0)
							{
								break;
							}

							SBSyncCount += nextJArr.Count;
							// The running count is capped at the server total, so a page of 1000
							// after 9500 of 10000 shows 10000/10000, not 10500.
							if (SBSyncCount > SBSyncCountTable)
							{
								SBSyncCount = SBSyncCountTable;
							}

							var progressMsg = string.Format(Language.Strings.Str.StrGetCustomertabletotal, SBSyncCount, SBSyncCountTable);
							SetSyncProgress(tbcustomerdbMSG, progressMsg, string.Empty);
							MainForm.ExecuteJavascript(string.Concat(new string[]
							{
								NCCef.Language.JS.DataSync.SyncMsgJsBegin,
								tbcustomerdbMSG,
								NCCef.Language.JS.DataSync.SyncMsgJsSplit,
								progressMsg,
								NCCef.Language.JS.DataSync.SyncMsgJsEnd
							}), NCCef.Language.JS.Global.JsScriptName);

							var itemArr = JsonConvert.DeserializeObject<List<tbcustomerModel>>(nextJArr.ToString());
							if (itemArr.Count == 0)
							{
								MessageBox.Show(NCCef.Language.JS.DataSync.CustomerDataIsEmpty);
							}

							var dealok = SyncDataTask.DealDBData_CustomerData(itemArr);
							if (dealok == false)
							{
								MessageBox.Show(NCCef.Language.JS.DataSync.DealDBData_CustomerData);
							}
							else
							{
								// The cursor moves to the newest ticks in the page. On a full page
								// (e.g. 1000 rows of a 1000 page size, newest 5000) the next
								// request uses 4999. On a short page it stays at 5000 and the
								// pause becomes 300 ms.
								endUpdateTick = itemArr.Max(o => o.ticks);
								if (pageCount == nextJArr.Count)
								{
									if (endUpdateTick > 0)
									{
										endUpdateTick--;
									}
								}
								else
								{
									syncCountOnce = 300;
								}
							}

							// The log line records the request parameters and how many rows this
							// page held.
							if (Config.IsOpenSyncDataLog)
							{
								ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.DownloadCustomerListIsNormal, param.ToString(Newtonsoft.Json.Formatting.None), itemArr == null ? 0 : itemArr.Count));
							}
						}
						else
						{
							MessageBox.Show(string.Concat(NCCef.Language.JS.DataSync.DownloadCustomerListIsError, rdata.Info));
						}
						if (syncCountOnce > 0)
						{
							System.Threading.Thread.Sleep(syncCountOnce);
						}
					}

					if (Config.IsOpenSyncDataLog)
					{
						ErrorLog.AddLog("INS-客户表完毕");
					}
				}
				// 客户表状态---END


				if (Config.IsOpenSyncDataLog)
				{
					ErrorLog.AddLog("INS-聊天记录表");
				}
				// 聊天记录表状态---INS
				{
					var msg = NCCef.Language.JS.DataSync.DataSyncStatus_ChatData;
					SetSyncProgress(msg, string.Empty, string.Empty);
					MainForm.ExecuteJavascript(string.Concat(NCCef.Language.JS.DataSync.SyncMsgJsBegin, msg, NCCef.Language.JS.DataSync.SyncMsgJsEnd), NCCef.Language.JS.Global.JsScriptName);
				}
				// Pause in milliseconds between chat requests; it drops to 300 once both chat
				// arrays come back short.
				var syncCountOnceMsg = 1000;


				// 此处按照月份来同步聊天记录表
				var chatStartDate = AsApplication.Config.OpenTime;

				// Filled by GetCurrentSyncChatDBMaxTicks with the local chat month and the two
				// local maximum ticks for chats and messages.
				var chatEndUpdateTick = DateTime.MinValue;
				var chatendUpdateTickMsg = 0L;
				var chatendUpdateTickMsg_Msg = 0L;
				// 获取最大行标
				var getEndUpdateTickSuccessMsg = SyncDataTask.GetCurrentSyncChatDBMaxTicks(
					ref chatEndUpdateTick,
					ref chatendUpdateTickMsg,
					ref chatendUpdateTickMsg_Msg);
				if (getEndUpdateTickSuccessMsg == false)
				{
					if (Config.IsOpenSyncDataLog)
					{
						ErrorLog.AddLog(NCCef.Language.JS.DataSync.AutoCreateTableChat);
					}
					MessageBox.Show(NCCef.Language.JS.DataSync.AutoCreateTableChat);
				}
				else
				{
					// With local chat rows present, the walk starts from the later of the open
					// time and the local chat date, and both cursors are stepped back one tick.
					if (chatendUpdateTickMsg > 0)
					{
						if (chatStartDate.Ticks < chatEndUpdateTick.Ticks)
						{
							chatStartDate = chatEndUpdateTick;
						}
						chatendUpdateTickMsg--;
					}
					if (chatendUpdateTickMsg_Msg > 0)
					{
						chatendUpdateTickMsg_Msg--;
					}
				}

				var currSYNCcount = 0;
				var SyncSuccess = 0;
				var currSYNCcount_Msg = 0;
				var SyncSuccessMsg = 0;
				while (true)
				{
					var param = new JObject();
					param.Add("endUpdateTick", chatendUpdateTickMsg.ToObjectString());
					param.Add("endUpdateTick_Msg", chatendUpdateTickMsg_Msg.ToObjectString());
					// Each request sends both cursors and the month being walked, as ticks of
					// chatStartDate.
					param.Add("currDateTime", chatStartDate.Ticks.ToObjectString());

					var rdata = MainServer.SyncDataChatDB(param);
					var jobjRetData = (rdata != null && rdata.Code == 0) ? BelnoRix.ToJObject(rdata.Info, false) : null;
					if (jobjRetData != null)
					{
						// 获取下次请求的条数
						if (currSYNCcount == 0)
						{
							currSYNCcount = jobjRetData["sql_c_idCount"].ToInt();
						}
						if (currSYNCcount_Msg == 0)
						{
							currSYNCcount_Msg = jobjRetData["sql_idCount"].ToInt();
						}

						var progressMsg = string.Concat(Language.Strings.Str.StrGetCustomerListTip, chatStartDate.ToString("yyyy-MM"), NCCef.Language.JS.DataSync.ChatMonthSuffix);
						var progressChat = string.Format(Language.Strings.Str.StrGetCustomertabletotal, SyncSuccess, currSYNCcount);
						var progressChatMsg = string.Format(Language.Strings.Str.StrGetCustomertabletotal, SyncSuccessMsg, currSYNCcount_Msg);
						SetSyncProgress(progressMsg, progressChat, progressChatMsg);
						MainForm.ExecuteJavascript(string.Concat(new string[]
						{
							NCCef.Language.JS.DataSync.SyncMsgJsBegin,
							progressMsg,
							NCCef.Language.JS.DataSync.SyncMsgJsSplit,
							progressChat,
							NCCef.Language.JS.DataSync.SyncMsgJsSplit,
							progressChatMsg,
							NCCef.Language.JS.DataSync.SyncMsgJsEnd
						}), NCCef.Language.JS.Global.JsScriptName);

						// These page sizes come from the same keys as the totals but are read on
						// every reply; they decide whether a page was full.
						var endSYNCcount = jobjRetData["sql_c_idCount"].ToInt();
						var endSYNCcount_Msg = jobjRetData["sql_idCount"].ToInt();
						// 获取会话记录
						var jarrChat = BelnoRix.ToJArray(jobjRetData["loopdata"].ToString(), true);
						var jarrChat_Msg = BelnoRix.ToJArray(jobjRetData["loopdata_msg"].ToString(), true);
						if (jarrChat == null || jarrChat_Msg == null)
						{
							if (Config.IsOpenSyncDataLog)
							{
								ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.LoopdataDataIsnull, chatStartDate));
							}
							MessageBox.Show(string.Format(NCCef.Language.JS.DataSync.LoopdataDataIsnull, chatStartDate));
						}

						// When both arrays are empty, the current month ends the loop; any earlier
						// month resets both cursors and counters and moves on one month.
						if (jarrChat.Count == 0 && jarrChat_Msg.Count == 0)
						{
							if (chatStartDate.ToString("yyyy-MM") == DateTime.Now.ToString("yyyy-MM"))
							{
								if (Config.IsOpenSyncDataLog)
								{
									ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.ThisMonthSyncSuccessRuitu, chatStartDate));
								}
								break;
							}
							else
							{
								// Cursors are reset to zero so the next month is requested from
								// its first row.
								chatendUpdateTickMsg = chatendUpdateTickMsg_Msg = 0;
								SyncSuccess = SyncSuccessMsg = 0;
								currSYNCcount_Msg = currSYNCcount = 0;
								chatStartDate = chatStartDate.AddMonths(1);
								continue;
							}
						}

						if (jarrChat.Count > 0)
						{
							// 获取会话记录
							var itemArrChat = JsonConvert.DeserializeObject<List<tbchatModel>>(jarrChat.ToString());
							if (itemArrChat.Count == 0)
							{
								if (Config.IsOpenSyncDataLog)
								{
									ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.CreateNewMonthChatData, chatStartDate));
								}
								MessageBox.Show(string.Format(NCCef.Language.JS.DataSync.CreateNewMonthChatData, chatStartDate));
							}
							SyncSuccess += itemArrChat.Count;
							// Capped at the month total in the same way as the customer count.
							if (SyncSuccess > currSYNCcount)
							{
								SyncSuccess = currSYNCcount;
							}
							// Every item is passed to CashItemChat with the first day of the month
							// being walked.
							var chatMonthInDB = new DateTime(chatStartDate.Year, chatStartDate.Month, 1);

							foreach (var item in itemArrChat)
							{
								CashItemChat(item, chatMonthInDB);
							}

							// 处理本地数据库
							if (itemArrChat.Count > 0)
							{
								var dealChatOk = SyncDataTask.DealDBData_ChatData(itemArrChat);
								if (dealChatOk == false)
								{
									if (Config.IsOpenSyncDataLog)
									{
										ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.DealDBErrorYearMonth, chatStartDate));
									}
									MessageBox.Show(string.Format(NCCef.Language.JS.DataSync.DealDBErrorYearMonth, chatStartDate));
								}
								else
								{
									// The chat cursor follows the same rule as the customer
									// cursor: the newest ticks, one less when the page size equals
									// the number returned.
									chatendUpdateTickMsg = itemArrChat.Max(o => o.ticks);
									if (endSYNCcount == jarrChat.Count)
									{
										if (chatendUpdateTickMsg > 0)
										{
											chatendUpdateTickMsg--;
										}
									}
								}
							}

							if (Config.IsOpenSyncDataLog)
							{
								ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.DownloadRecordIsNormal,
									param.ToString(Newtonsoft.Json.Formatting.None),
									currSYNCcount,
									SyncSuccess,
									itemArrChat == null ? 0 : itemArrChat.Count));
							}
						}

						// Messages are handled the same way as chats but with their own counter,
						// total and cursor, so either table can finish a month before the other.
						if (jarrChat_Msg.Count > 0)
						{
							// 获取文本记录
							var itemArrMsg = JsonConvert.DeserializeObject<List<tbchatmessageModel>>(jarrChat_Msg.ToString());
							if (itemArrMsg.Count == 0)
							{
								if (Config.IsOpenSyncDataLog)
								{
									ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.CreateNewMonthMsgData, chatStartDate));
								}
								MessageBox.Show(string.Format(NCCef.Language.JS.DataSync.CreateNewMonthMsgData, chatStartDate));
							}

							SyncSuccessMsg += itemArrMsg.Count;
							if (SyncSuccessMsg > currSYNCcount_Msg)
							{
								SyncSuccessMsg = currSYNCcount_Msg;
							}
							var chatMonthInDBMsg = new DateTime(chatStartDate.Year, chatStartDate.Month, 1);

							foreach (var item in itemArrMsg)
							{
								CashItemChatMsg(item, chatMonthInDBMsg);
							}

							// 处理本地数据库
							var dealOkMsg = SyncDataTask.DealDBData_ChatMessageData(itemArrMsg);
							if (dealOkMsg == false)
							{
								if (Config.IsOpenSyncDataLog)
								{
									ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.DealDBErrorMsgYearMonth, chatStartDate));
								}
								MessageBox.Show(string.Format(NCCef.Language.JS.DataSync.DealDBErrorMsgYearMonth, chatStartDate));
							}
							else
							{
								chatendUpdateTickMsg_Msg = itemArrMsg.Max(o => o.ticks);
								if (endSYNCcount_Msg == jarrChat_Msg.Count)
								{
									if (chatendUpdateTickMsg_Msg > 0)
									{
										chatendUpdateTickMsg_Msg--;
									}
								}
							}

							if (Config.IsOpenSyncDataLog)
							{
								ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.DownloadRecordIsNormal,
									param.ToString(Newtonsoft.Json.Formatting.None),
									currSYNCcount_Msg,
									SyncSuccessMsg,
									itemArrMsg == null ? 0 : itemArrMsg.Count));
							}
						}

						// The pause shortens only when both pages are smaller than their page
						// sizes.
						if (jarrChat.Count < endSYNCcount && jarrChat_Msg.Count < endSYNCcount_Msg)
						{
							syncCountOnceMsg = 300;
						}

						// Progress is pushed again after the local database update so the page
						// shows the counts after this batch.
						var progressMsg2 = string.Concat(Language.Strings.Str.StrGetCustomerListTip, chatStartDate.ToString("yyyy-MM"), NCCef.Language.JS.DataSync.ChatMonthSuffix);
						var progressChat2 = string.Format(Language.Strings.Str.StrGetCustomertabletotal, SyncSuccess, currSYNCcount);
						var progressChatMsg2 = string.Format(Language.Strings.Str.StrGetCustomertabletotal, SyncSuccessMsg, currSYNCcount_Msg);
						SetSyncProgress(progressMsg2, progressChat2, progressChatMsg2);
						MainForm.ExecuteJavascript(string.Concat(new string[]
						{
							NCCef.Language.JS.DataSync.SyncMsgJsBegin,
							progressMsg2,
							NCCef.Language.JS.DataSync.SyncMsgJsSplit,
							progressChat2,
							NCCef.Language.JS.DataSync.SyncMsgJsSplit,
							progressChatMsg2,
							NCCef.Language.JS.DataSync.SyncMsgJsEnd
						}), NCCef.Language.JS.Global.JsScriptName);
						if (Config.IsOpenSyncDataLog)
						{
							ErrorLog.AddLog(string.Format(NCCef.Language.JS.DataSync.DownLoadRLTSuccesful,
								param.ToString(Newtonsoft.Json.Formatting.None),
								SyncSuccess,
								currSYNCcount,
								SyncSuccessMsg,
								currSYNCcount_Msg));
						}
					}
					else
					{
						// A failed or non-zero reply shows a message box and the loop retries the
						// same request after the pause.
						MessageBox.Show(string.Concat(NCCef.Language.JS.DataSync.DownloadChatListIsError, rdata.ToCamelCaseJsonString()));
					}

					if (syncCountOnceMsg > 0)
					{
						System.Threading.Thread.Sleep(syncCountOnceMsg);
					}
				}

				if (Config.IsOpenSyncDataLog)
				{
					ErrorLog.AddLog("INS-聊天记录表完毕");
				}
				// 聊天记录表状态---END
			}
			catch (LrException lrex)
			{
				// An LrException's message becomes the returned result; any other exception
				// returns "NetError" and is written to the error log.
				rslt = lrex.Message;
			}
			catch (Exception ex)
			{
				rslt = "NetError";
				ErrorLog.AddErrorLog(ex, "NetError");
			}
			finally
			{
				try
				{
					// Whatever the outcome, the page is switched to the waiting notice; each
					// finally step sits in its own try so one failure does not skip the rest.
					var msg = NCCef.Language.JS.DataSync.WaitNotice;
					SetSyncProgress(msg, string.Empty, string.Empty);
					MainForm.ExecuteJavascript(string.Concat(NCCef.Language.JS.DataSync.SyncMsgJsBegin, msg, NCCef.Language.JS.DataSync.SyncMsgJsEnd), NCCef.Language.JS.Global.JsScriptName);
				}
				catch
				{
				}

				try
				{
					if (Config.IsOpenSyncDataLog)
					{
						// A separator line closes this sync's entries in the log.
						ErrorLog.AddLog(System.Environment.NewLine +
							"----" + System.Environment.NewLine +
							System.Environment.NewLine);
					}
				}
				catch
				{
				}

				try
				{
					// The flag is released only by the call that marked itself as owner, and only
					// while it is still set.
					if (isSyncOwner)
					{
						if (IsDoingSyncData)
						{
							EndSyncData();
						}
					}
				}
				catch
				{
				}
			}
			return rslt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGetAppListExecute(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			// The work is started on a task and not awaited, so the handler returns before
			// GetAppList runs.
			Task.Factory.StartNew(new Action(RunGetAppList));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RunGetAppList()
		{
			// Any result of GetAppList is not used here.
			GetAppList();
		}
	}
}

/*
 * Sends an operator's chat message to the visitor's channel and reports the outcome to the
 * embedded web page. The incoming JSON supplies a chat id, a site key and the message text. The
 * text is checked for content, and the chat and its site sync item are looked up. A
 * channel-specific payload is built for the chat's app type and dispatched, with up to three
 * attempts. After a successful send, the message is appended to the chat's message list and pushed
 * to the page. A success flag and an error text are always returned to the page through
 * JavaScript.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
	public partial class CefAsyncTalk : JSObject
	{
		/// <summary>
		/// Runs the whole send for one request, taking a JSON string as param. Every path,
		/// including failures, ends by calling back into the page with a result object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void qb04XhsSWFJ(object param)
		{
			// These defaults are what gets reported when no attempt succeeds and nothing throws.
			// For example, an app type that matches no case gives false with an empty error text.
			JObject result = new JObject();
			bool success = false;
			string errorMessage = "";
			try
			{
				// param is turned into a string before parsing, so any object whose string form is
				// JSON is accepted.
				JObject request = BelnoRix.ToJObject((string)Convert.ToString(param), true);
				string chatId = (string)Convert.ToString(request[g29ZaMFKE0gw0UNyYBQI(6546)]);
				string siteKey = (string)Convert.ToString(request[g29ZaMFKE0gw0UNyYBQI(15384)]);
				string message = (string)Convert.ToString(request[g29ZaMFKE0gw0UNyYBQI(30964)]);
				// Blank or whitespace-only text is rejected before any lookup. The same error text
				// is raised by the markup-only check below.
				if (string.IsNullOrEmpty(message.Trim()))
				{
					LrException.ThrowException(g29ZaMFKE0gw0UNyYBQI(642476));
				}
				else if (string.IsNullOrEmpty(StringUtil.RemoveHtmlTag(message).Trim())
					&& !message.ToLower().Contains(g29ZaMFKE0gw0UNyYBQI(531446).ToLower())
					&& !message.ToLower().Contains(g29ZaMFKE0gw0UNyYBQI(642494).ToLower())
					&& (string.IsNullOrEmpty(message) || string.Equals(message, g29ZaMFKE0gw0UNyYBQI(98890)))
					&& !message.ToLower().Contains(g29ZaMFKE0gw0UNyYBQI(139180)))
				{
					LrException.ThrowException(g29ZaMFKE0gw0UNyYBQI(642476));
				}
				// This check runs after the text checks, so a request with both a bad text and a
				// missing chat id reports the text error.
				if (string.IsNullOrEmpty(chatId))
				{
					LrException.ThrowException(LrErrorMsg.ParamerEmpty);
				}
				ModChatItem modChatItem;
				// Resolves chatId to its chat item through the out parameter. Its AppID and
				// AppType drive everything below.
				LrCommonHelper.VerifyChat(chatId, out modChatItem);
				// The site's sync item is found by the chat's app id plus the requested site key.
				// It supplies SiteId, SyncUID, SN and the operator settings used in the payloads.
				ModSwtPoolSyncItem item = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(modChatItem.AppID, siteKey);
				if (item == null)
				{
					LrException.ThrowException(string.Concat(LrErrorMsg.NoSite, modChatItem.AppID));
				}
				// Up to three attempts are made. Each attempt rebuilds its payload, so fields
				// built from a new Guid differ between attempts. An exception ends all attempts at
				// once, and only a false result leads to another try.
				for (int i = 0; i < 3; i++)
				{
					switch (modChatItem.AppType)
					{
						case EnumAppType.LKB:
						{
							// When the chat has no visitor info, nothing is sent and success stays
							// false. That attempt then counts as failed and is retried.
							if (modChatItem.SwtVisitorInfo != null)
							{
								JObject lkbMessage = new JObject();
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(item.SiteId));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(0.ToString()));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(item.SyncUID));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(modChatItem.SwtVisitorInfo.VisitorID));
								success = DaoLkbServer.SendMessage(lkbMessage);
							}
							break;
						}
						case EnumAppType.WeChat:
						{
							if (modChatItem.SwtVisitorInfo != null)
							{
								// For WeChat, expression images in the text are turned into codes,
								// one fixed substring is replaced and HTML tags are stripped
								// before sending. Only the call's Success flag is kept.
								success = DaoWeChatServer.SendMessage((string)item.SiteId, (string)item.SyncUID, (string)item.SN, (string)modChatItem.SwtVisitorInfo.VisitorID, (string)StringUtil.RemoveHtmlTag(StringUtil.ReplaceSwtExpressionImageToCode(message).Replace(g29ZaMFKE0gw0UNyYBQI(117598), g29ZaMFKE0gw0UNyYBQI(48466))), 1, (string)modChatItem.GetKind44Value(g29ZaMFKE0gw0UNyYBQI(5696))).Success;
							}
							break;
						}
						case EnumAppType.WKB:
						{
							// Unlike LKB and WeChat, this branch reads VisitorID without checking
							// SwtVisitorInfo first.
							JObject wkbMessage = new JObject();
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(item.SiteId));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
							// Unlike LKB, this channel also sends a fresh Guid (the same field and
							// format as the file send in SendSwtAndWaitResult), and this field is
							// set to 1 where LKB sends 0.
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(1.ToString()));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(item.SyncUID));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(modChatItem.SwtVisitorInfo.VisitorID));
							// The operator's friendly name from the site settings is sent with the
							// message, which only this channel does.
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(642330), ModChatItem.StringToToken(((ModSwtSetting)item.SwtSettingInfo).GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserFriendlyName)));
							success = DaoWkbServer.SendMessage(wkbMessage);
							break;
						}
						// TouTiao and DouYin share one payload and one sender. They differ only in
						// one field, which is 0 for TouTiao and 1 for DouYin.
						case EnumAppType.TouTiao:
						case EnumAppType.DouYin:
						{
							JObject byteDanceMessage = new JObject();
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(item.SiteId));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(modChatItem.SwtVisitorInfo.VisitorID));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(399444), ModChatItem.IntToToken(modChatItem.AppType == EnumAppType.TouTiao ? 0 : 1));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(1.ToString()));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(item.SyncUID));
							success = DaoBDTTServer.SendMessage(byteDanceMessage);
							break;
						}
						case EnumAppType.BDMA:
						{
							JObject bdmaMessage = new JObject();
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(item.SiteId));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(modChatItem.SwtVisitorInfo.VisitorID));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(1.ToString()));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(item.SyncUID));
							success = DaoBdmaServer.SendMessage(bdmaMessage);
							break;
						}
						case EnumAppType.BDTG:
						{
							JObject bdtgMessage = new JObject();
							// This payload uses the chat's AppID rather than the site's SiteId,
							// and it uses different keys for the text, visitor and sync user
							// fields.
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(30964), ModChatItem.StringToToken(message));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(modChatItem.AppID));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(33612), ModChatItem.StringToToken(modChatItem.SwtVisitorInfo.VisitorID));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(6546), ModChatItem.StringToToken(modChatItem.SessionID));
							// job stands nowhere: ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(37210), ModChatItem.StringToToken(vTCwjLFsGMSqQZldlFpn(ApYTjSFs1gxG6u9mRhTV(modChatItem))));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(5756), ModChatItem.IntToToken((int)modChatItem.Status));
							// job stands nowhere: ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(24054), ModChatItem.StringToToken(u7XOqaFskj0EByrhyW74(modChatItem)));
							// The same fixed value 8 is sent here and in the ByteDanceTG message.
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(100130), ModChatItem.IntToToken(8));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(98696), ModChatItem.StringToToken(item.SyncUID));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(5740), ModChatItem.StringToToken(modChatItem.AppUserId));
							// job stands nowhere: ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(139902), ModChatItem.StringToToken(WhOxfh7olNdmYNeC5S13(ApYTjSFs1gxG6u9mRhTV(modChatItem))));
							// These two fields are sent as empty strings on purpose, so the
							// receiver always sees the keys.
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(139922), ModChatItem.StringToToken(string.Empty));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(136006), ModChatItem.StringToToken(string.Empty));
							// The send is queued on the thread pool and success is set straight
							// away. A failure inside SendTgMessage is therefore not reported to
							// the page and never causes a retry.
							ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.SendTgMessage), bdtgMessage);
							success = true;
							break;
						}
						case EnumAppType.ByteDanceTG:
						{
							// The sender shown to the visitor defaults to the customer-service
							// agent recorded as receiving this visitor.
							string senderId = (string)modChatItem.ByteDanceTGInfo.CurrentVisitorRecvCSID;
							string senderName = (string)modChatItem.ByteDanceTGInfo.CurrentVisitorRecvCSNickName;
							string senderImage = (string)modChatItem.ByteDanceTGInfo.CurrentVisitorRecvCSAvatarUrl;
							// If that agent is not marked real, or has no id, the current sync
							// user is used instead. Its name and head image come from the site
							// settings, and the image falls back to the default image setting when
							// empty.
							if (!((ModByteDanceTGInfo)modChatItem.ByteDanceTGInfo).CurrentVisitorRecvIsReal || string.IsNullOrEmpty(senderId))
							{
								senderId = (string)item.SyncUID;
								if (item != null)
								{
									senderName = (string)((ModSwtSetting)item.SwtSettingInfo).GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserFriendlyName);
									senderImage = (string)((ModSwtSetting)item.SwtSettingInfo).GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageSet);
									if (string.IsNullOrEmpty(senderImage))
									{
										senderImage = (string)((ModSwtSetting)item.SwtSettingInfo).GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageDefault);
									}
								}
								// When no friendly name is set, the sender name becomes the
								// SyncUID, so the name field is never left empty on this path.
								if (string.IsNullOrEmpty(senderName))
								{
									senderName = (string)item.SyncUID;
								}
							}
							JObject tgMessage = new JObject();
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(modChatItem.AppID));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99896), ModChatItem.StringToToken(modChatItem.SwtVisitorInfo.VisitorID));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99924), ModChatItem.StringToToken(modChatItem.SessionID));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99952), ModChatItem.StringToToken(modChatItem.ByteDanceTGInfo.ByteDanceCID));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99992), ModChatItem.StringToToken(modChatItem.ByteDanceTGInfo.ByteDanceSID));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100032), ModChatItem.StringToToken(senderId));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100056), ModChatItem.StringToToken(senderName));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100092), ModChatItem.StringToToken(senderImage));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(98954), ModChatItem.IntToToken((int)modChatItem.Status));
							// job stands nowhere: ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(24054), ModChatItem.StringToToken(u7XOqaFskj0EByrhyW74(modChatItem)));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100130), ModChatItem.IntToToken(8));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(98696), ModChatItem.StringToToken(item.SyncUID));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(5740), ModChatItem.StringToToken(modChatItem.AppUserId));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(120578), ModChatItem.StringToToken(message));
							// The send's return value is not checked, and success is set to true
							// regardless.
							DaoJuLiang.SendMessage(tgMessage);
							success = true;
							// The page is refreshed only when this chat is the one currently
							// shown. The page gets the chat body plus the track list, with each
							// track text URL-decoded and paired with its time text.
							if (!string.IsNullOrEmpty(AsApplication.CurrentChatInfo.SessionID) && string.Equals(AsApplication.CurrentChatInfo.SessionID, modChatItem.SessionID))
							{
								JObject trackResult = new JObject();
								ModChatItem.AddJsonValue(trackResult, g29ZaMFKE0gw0UNyYBQI(99316), modChatItem.GetJsonForSwtBodyChat(item));
								JArray trackArray = new JArray();
								List<ModSwtTrackInfo> swtTrackInfos = modChatItem.SwtTrackInfos;
								if (swtTrackInfos != null)
								{
									foreach (ModSwtTrackInfo modSwtTrackInfo in swtTrackInfos)
									{
										JObject trackEntry = new JObject();
										ModChatItem.AddJsonValue(trackEntry, g29ZaMFKE0gw0UNyYBQI(99342), ModChatItem.StringToToken(BelnoRix.ToUrlDecode((string)modSwtTrackInfo.TrackText)));
										ModChatItem.AddJsonValue(trackEntry, g29ZaMFKE0gw0UNyYBQI(99366), ModChatItem.StringToToken(modSwtTrackInfo.TimeText));
										ModChatItem.AddJsonArrayItem(trackArray, trackEntry);
									}
								}
								ModChatItem.SetJsonValue(trackResult, g29ZaMFKE0gw0UNyYBQI(99386), trackArray);
								_parentForm.ExecuteJavascript(string.Concat(g29ZaMFKE0gw0UNyYBQI(647552), trackResult.ToString(Formatting.None, new JsonConverter[0]), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));
							}
							break;
						}
					}
					// A failed attempt skips the history entry and moves on to the next try. After
					// the third failure the loop ends with success still false.
					if (!success)
					{
						continue;
					}
					// The message is transformed only after sending, so the channel received the
					// original text and the history entry holds the transformed one.
					// job stands nowhere: message = (string)MswCyk7mcPSdp3e86lmT(message);
					ModChatMsgItem modChatMsgItem = new ModChatMsgItem();
					// The history entry key combines a fixed prefix with a fresh Guid in the
					// format used for the message-id fields.
					modChatMsgItem.MsgID = string.Concat(g29ZaMFKE0gw0UNyYBQI(647602), Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418)));
					// The entry is marked as unread operator text, attributed to the sync user and
					// stamped with local time.
					modChatMsgItem.IsRead = false;
					modChatMsgItem.MsgType = EnumMsgType.Text;
					modChatMsgItem.MsgSource = EnumMsgSource.Operator;
					modChatMsgItem.MsgOperator = item.SyncUID;
					modChatMsgItem.MsgContent = message;
					modChatMsgItem.MsgTime = DateTime.Now;
					((PoolListBase<ModChatMsgItem>)modChatItem.MsgList).Add(modChatMsgItem);
					_parentForm.ExecuteJavascript(string.Concat(g29ZaMFKE0gw0UNyYBQI(150682), modChatMsgItem.GetJson().ToString(Formatting.None, new JsonConverter[0]), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));
					break;
				}
			}
			catch (LrException lrException)
			{
				// Validation errors raised through LrException reach the page with their own
				// message.
				errorMessage = (string)lrException.Message;
			}
			catch (Exception exception)
			{
				// Any other exception is logged with a fixed tag, and the page only sees the
				// generic error text. If the exception comes after a send succeeded, for example
				// while recording the entry, the result carries success true together with an
				// error text.
				errorMessage = LrErrorMsg.Error;
				ErrorLog.AddErrorLog(exception, (string)g29ZaMFKE0gw0UNyYBQI(647620));
			}
			// The result always carries both keys, so the page can read the flag and the text
			// without checking whether they are present.
			ModChatItem.SetJsonValue(result, g29ZaMFKE0gw0UNyYBQI(9620), ModChatItem.BoolToToken(success));
			ModChatItem.SetJsonValue(result, g29ZaMFKE0gw0UNyYBQI(12008), ModChatItem.StringToToken(errorMessage));
			_parentForm.ExecuteJavascript(string.Concat(g29ZaMFKE0gw0UNyYBQI(647672), result.ToString(Formatting.None, new JsonConverter[0]), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));
		}
	}
}

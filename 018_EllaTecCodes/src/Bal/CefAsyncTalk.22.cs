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
		/// Relays one operator reply from the embedded page to the visitor's channel and always
		/// reports a result object back to the page, even after an exception. The param is a JSON
		/// string that must carry the chat id, site key and message text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void qb04XhsSWFJ(object param)
		{
			JObject result = new JObject();
			bool success = false;
			string errorMessage = "";
			try
			{
				JObject request = BelnoRix.ToJObject((string)shMsP3FJKKkfbguoMZLh(param), true);
				string chatId = (string)shMsP3FJKKkfbguoMZLh(hOI95pFJnwWJ3yMgejI4(request, g29ZaMFKE0gw0UNyYBQI(6546)));
				string siteKey = (string)shMsP3FJKKkfbguoMZLh(hOI95pFJnwWJ3yMgejI4(request, g29ZaMFKE0gw0UNyYBQI(15384)));
				string message = (string)shMsP3FJKKkfbguoMZLh(hOI95pFJnwWJ3yMgejI4(request, g29ZaMFKE0gw0UNyYBQI(30964)));
				// An empty message is rejected before the chat is looked up.
				if (FSQmelFKz38nPY2cAEpb(VLXmAWFnuoRNGg3m69SK(message)))
				{
					s6t29RFJ04vLDPaPC6sg(g29ZaMFKE0gw0UNyYBQI(642476));
				}
				else if (FSQmelFKz38nPY2cAEpb(VLXmAWFnuoRNGg3m69SK(hUIp1IFJIwaYgFU5tECd(message)))
					&& !sRQxGBFK9IuYWrIY8evI(Y75oAVFKBZJXbecjE4Zi(message), TeSDkqFzctUrcE3ghcUh(g29ZaMFKE0gw0UNyYBQI(531446)))
					&& !sRQxGBFK9IuYWrIY8evI(Y75oAVFKBZJXbecjE4Zi(message), TeSDkqFzctUrcE3ghcUh(g29ZaMFKE0gw0UNyYBQI(642494)))
					&& (qG9VylFJ5QqWmBB92nFG(message) || rK8Tl9FKn2lyOwCPRr70(message, g29ZaMFKE0gw0UNyYBQI(98890)))
					&& !IqQ64eFnhJ1DsKaQk2B0(Y75oAVFKBZJXbecjE4Zi(message), g29ZaMFKE0gw0UNyYBQI(139180)))
				{
					// A message that fails this combined content check is rejected with the same
					// text as an empty one.
					s6t29RFJ04vLDPaPC6sg(g29ZaMFKE0gw0UNyYBQI(642476));
				}
				// The chat id is checked after the message, so a request that lacks both reports
				// the message error.
				if (FSQmelFKz38nPY2cAEpb(chatId))
				{
					s6t29RFJ04vLDPaPC6sg(LrErrorMsg.ParamerEmpty);
				}
				ModChatItem modChatItem;
				// The chat item comes from the id. The site entry is then found by the chat's own
				// site value together with the request's site key.
				LrCommonHelper.VerifyChat(chatId, out modChatItem);
				ModSwtPoolSyncItem item = (ModSwtPoolSyncItem)sGlIF6FJS55jSBjo1OxX(AsApplication.SwtTaskList, fIg2bdFKkbTHBn7vaSSe(modChatItem), siteKey);
				// A missing site entry stops the request before any attempt, and the error names
				// the site value.
				if (item == null)
				{
					s6t29RFJ04vLDPaPC6sg(F10EArFJbfXBIN5eWxPF(LrErrorMsg.NoSite, fIg2bdFKkbTHBn7vaSSe(modChatItem)));
				}
				// At most three attempts are made. A failed attempt (success still false) goes
				// straight to the next one. The first success adds the reply to history and leaves
				// the loop. If all three fail, the page gets success false with an empty error
				// text.
				for (int i = 0; i < 3; i++)
				{
					switch (eOsL3jFJdplitSf5KKWI(modChatItem))
					{
						case EnumAppType.LKB:
						{
							// When this value is null nothing is sent and success stays false. All
							// three attempts then end the same way, and the page sees a failure
							// with no error text.
							if (opnBcV7a2mnRlNbqBXbB(modChatItem) != null)
							{
								JObject lkbMessage = new JObject();
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(item)));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(0.ToString()));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(item)));
								ModChatItem.AddJsonValue(lkbMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(modChatItem))));
								success = rMNOfAFzuejifB6yxjwh(lkbMessage);
							}
							break;
						}
						case EnumAppType.WeChat:
						{
							// Same null guard as the LKB branch, so a null value here also uses up
							// every attempt.
							if (opnBcV7a2mnRlNbqBXbB(modChatItem) != null)
							{
								success = GD8lld7o9wvnhMmaUpdq(DaoWeChatServer.SendMessage((string)NmURPnFJpdGxcwen6l4G(item), (string)cTOHbgFsRKQwpqcx1tgR(item), (string)ciKXYX7oSekB8ohyr9Ul(item), (string)ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(modChatItem)), (string)hUIp1IFJIwaYgFU5tECd(vLbq7V7ocMcHbRd3Ui8S(D8YAwJ7oxAlwJOBKVxD8(message), g29ZaMFKE0gw0UNyYBQI(117598), g29ZaMFKE0gw0UNyYBQI(48466))), 1, (string)fchDDk7o45kIuorKrrDS(modChatItem, g29ZaMFKE0gw0UNyYBQI(5696))));
							}
							break;
						}
						case EnumAppType.WKB:
						{
							JObject wkbMessage = new JObject();
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(item)));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
							// Unlike LKB, this channel also sends a formatted send time, and this
							// field is set to 1 where LKB sends 0.
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(1.ToString()));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(XGop3IFzSQG9Wx5u5RgS().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(item)));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(modChatItem))));
							ModChatItem.AddJsonValue(wkbMessage, g29ZaMFKE0gw0UNyYBQI(642330), ModChatItem.StringToToken(p6DLlSFs4yCcmTjBSLN2(item.SwtSettingInfo, EnumSwtSettingParaKey.CurrentUserFriendlyName)));
							success = XDj799Fz4AhVpfuSlav4(wkbMessage);
							break;
						}
						case EnumAppType.TouTiao:
						case EnumAppType.DouYin:
						{
							JObject byteDanceMessage = new JObject();
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(item)));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(modChatItem))));
							// This one field tells the two channels apart, 0 for TouTiao and 1 for
							// DouYin. Both share every other field.
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(399444), JNaTCZFnCtj1lG0kIfWp(eOsL3jFJdplitSf5KKWI(modChatItem) == EnumAppType.TouTiao ? 0 : 1));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(1.ToString()));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(XGop3IFzSQG9Wx5u5RgS().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
							ModChatItem.AddJsonValue(byteDanceMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(item)));
							success = PTKYBnFz9GUkcYlv80wN(byteDanceMessage);
							break;
						}
						case EnumAppType.BDMA:
						{
							JObject bdmaMessage = new JObject();
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(item)));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(chatId));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(modChatItem))));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(23964), ModChatItem.StringToToken(message));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken(1.ToString()));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(XGop3IFzSQG9Wx5u5RgS().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken(0.ToString()));
							ModChatItem.AddJsonValue(bdmaMessage, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(item)));
							success = nw6mEhFzycPy49NFvpTK(bdmaMessage);
							break;
						}
						case EnumAppType.BDTG:
						{
							JObject bdtgMessage = new JObject();
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(30964), ModChatItem.StringToToken(message));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(fIg2bdFKkbTHBn7vaSSe(modChatItem)));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(33612), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(modChatItem))));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(6546), ModChatItem.StringToToken(piiCKqFnokrgcs7Fc4KR(modChatItem)));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(37210), ModChatItem.StringToToken(vTCwjLFsGMSqQZldlFpn(ApYTjSFs1gxG6u9mRhTV(modChatItem))));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(5756), JNaTCZFnCtj1lG0kIfWp((int)PjvfTMFshjrplKMJ1LN2(modChatItem)));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(24054), ModChatItem.StringToToken(u7XOqaFskj0EByrhyW74(modChatItem)));
							// The same fixed value 8 is sent here and in the ByteDanceTG message.
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(100130), JNaTCZFnCtj1lG0kIfWp(8));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(98696), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(item)));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(5740), ModChatItem.StringToToken(FXvRvKFKjMENS61Use4f(modChatItem)));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(139902), ModChatItem.StringToToken(WhOxfh7olNdmYNeC5S13(ApYTjSFs1gxG6u9mRhTV(modChatItem))));
							// These two fields are sent as empty strings on purpose, so the
							// receiver always sees the keys.
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(139922), ModChatItem.StringToToken(string.Empty));
							ModChatItem.AddJsonValue(bdtgMessage, g29ZaMFKE0gw0UNyYBQI(136006), ModChatItem.StringToToken(string.Empty));
							// The send is queued through a WaitCallback and not awaited. Success
							// is set right away, so this channel is never retried and delivery
							// errors never reach the page.
							ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.rOuelPIK0d), bdtgMessage);
							success = true;
							break;
						}
						// Like BDTG, the send is not checked and success is set unconditionally,
						// so there is only ever one attempt.
						case EnumAppType.ByteDanceTG:
						{
							string senderId = (string)B8tkJhFsI7PAGAjmoixY(LyH5TwFsjDU4wt7Zlsm6(modChatItem));
							string senderName = (string)ivP1wqFsuAoC0Q5qUZDa(LyH5TwFsjDU4wt7Zlsm6(modChatItem));
							string senderImage = (string)M079dIFsSH5rQnPDQbKU(LyH5TwFsjDU4wt7Zlsm6(modChatItem));
							// The visitor-side sender data is used only when the receiving flag is
							// real and the id is present. Otherwise the reply goes out under the
							// site's own account identity.
							if (!((ModByteDanceTGInfo)LyH5TwFsjDU4wt7Zlsm6(modChatItem)).CurrentVisitorRecvIsReal || qG9VylFJ5QqWmBB92nFG(senderId))
							{
								senderId = (string)cTOHbgFsRKQwpqcx1tgR(item);
								if (item != null)
								{
									senderName = (string)p6DLlSFs4yCcmTjBSLN2(item.SwtSettingInfo, EnumSwtSettingParaKey.CurrentUserFriendlyName);
									senderImage = (string)p6DLlSFs4yCcmTjBSLN2(item.SwtSettingInfo, EnumSwtSettingParaKey.CurrentUserHeadImageSet);
									// An unset custom head image falls back to the default image
									// setting.
									if (qG9VylFJ5QqWmBB92nFG(senderImage))
									{
										senderImage = (string)p6DLlSFs4yCcmTjBSLN2(item.SwtSettingInfo, EnumSwtSettingParaKey.CurrentUserHeadImageDefault);
									}
								}
								// The name falls back to the account value, so the sender name
								// sent is never left as the empty result of the settings lookup.
								if (qG9VylFJ5QqWmBB92nFG(senderName))
								{
									senderName = (string)cTOHbgFsRKQwpqcx1tgR(item);
								}
							}
							JObject tgMessage = new JObject();
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(fIg2bdFKkbTHBn7vaSSe(modChatItem)));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99896), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(modChatItem))));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99924), ModChatItem.StringToToken(piiCKqFnokrgcs7Fc4KR(modChatItem)));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99952), ModChatItem.StringToToken(b5QmoLFs9sGls4MeO9wb(LyH5TwFsjDU4wt7Zlsm6(modChatItem))));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(99992), ModChatItem.StringToToken(DKFEpdFsyJ9fSR0C5dYZ(LyH5TwFsjDU4wt7Zlsm6(modChatItem))));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100032), ModChatItem.StringToToken(senderId));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100056), ModChatItem.StringToToken(senderName));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100092), ModChatItem.StringToToken(senderImage));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(98954), JNaTCZFnCtj1lG0kIfWp((int)PjvfTMFshjrplKMJ1LN2(modChatItem)));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(24054), ModChatItem.StringToToken(u7XOqaFskj0EByrhyW74(modChatItem)));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(100130), JNaTCZFnCtj1lG0kIfWp(8));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(98696), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(item)));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(5740), ModChatItem.StringToToken(FXvRvKFKjMENS61Use4f(modChatItem)));
							ModChatItem.AddJsonValue(tgMessage, g29ZaMFKE0gw0UNyYBQI(120578), ModChatItem.StringToToken(message));
							CQjMpA7aJ1tjMXjrOKtD(tgMessage);
							success = true;
							// The track list is pushed to the page only when the chat currently
							// open matches this chat. Replies to background chats skip it.
							if (!qG9VylFJ5QqWmBB92nFG(jLnV7yFK15AbIb6H3Q0w(AsApplication.CurrentChatInfo)) && rK8Tl9FKn2lyOwCPRr70(jLnV7yFK15AbIb6H3Q0w(AsApplication.CurrentChatInfo), piiCKqFnokrgcs7Fc4KR(modChatItem)))
							{
								JObject trackResult = new JObject();
								ModChatItem.AddJsonValue(trackResult, g29ZaMFKE0gw0UNyYBQI(99316), yeoA8H7mVY8CiSWGDHvQ(modChatItem, item));
								JArray trackArray = new JArray();
								List<ModSwtTrackInfo> swtTrackInfos = modChatItem.SwtTrackInfos;
								// A null track list still sends an empty array, so the page always
								// receives that key.
								if (swtTrackInfos != null)
								{
									foreach (ModSwtTrackInfo modSwtTrackInfo in swtTrackInfos)
									{
										JObject trackEntry = new JObject();
										ModChatItem.AddJsonValue(trackEntry, g29ZaMFKE0gw0UNyYBQI(99342), ModChatItem.StringToToken(QfrHRbFJHgyYVvWglJyb(jFf1On7mdFwUccLoj2VX(modSwtTrackInfo))));
										ModChatItem.AddJsonValue(trackEntry, g29ZaMFKE0gw0UNyYBQI(99366), ModChatItem.StringToToken(SWkVam7mQJtDr0B5Vsmg(modSwtTrackInfo)));
										IQWeLyFKKY50SsoyVd0X(trackArray, trackEntry);
									}
								}
								BPRuPgFKipr6fnLFR4j9(trackResult, g29ZaMFKE0gw0UNyYBQI(99386), trackArray);
								Kau1wNFJWMAlAkdVaDe7(wNd4XdjOANl, TviLtSFKSkPkkyMHHKwc(g29ZaMFKE0gw0UNyYBQI(647552), ybrmWeFKJEkWN7yvuLGE(trackResult, Formatting.None, new JsonConverter[0]), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));
							}
							break;
						}
					}
					// Only a failed attempt repeats the switch. Everything below runs once, on the
					// first success.
					if (!success)
					{
						continue;
					}
					// The message is transformed only after sending, so the channel received the
					// original text and the history entry holds the transformed one.
					message = (string)MswCyk7mcPSdp3e86lmT(message);
					ModChatMsgItem modChatMsgItem = new ModChatMsgItem();
					// The history entry key combines a fixed prefix with the current time in the
					// format used for the send time fields.
					GZvoR7FzvZarlHsP5ytr(modChatMsgItem, F10EArFJbfXBIN5eWxPF(g29ZaMFKE0gw0UNyYBQI(647602), XGop3IFzSQG9Wx5u5RgS().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
					// Entries are stored as operator-sourced text. The history list and the page
					// both receive this same object.
					dXIZQFFzdwARpcrlyP1D(modChatMsgItem, false);
					tAQrONFzQV6RJy7b7qSo(modChatMsgItem, EnumMsgType.Text);
					s9u1WqFz3Apd9l0uO6VY(modChatMsgItem, EnumMsgSource.Operator);
					iRnXw8FzwgMfsgRrMwIp(modChatMsgItem, cTOHbgFsRKQwpqcx1tgR(item));
					vhgwXtFzN9AVq79wayjF(modChatMsgItem, message);
					R82YDnFz1v1QvbxsqLS9(modChatMsgItem, im7kLXFJ3HPqMDMS0MOI());
					((PoolListBase<ModChatMsgItem>)rEtlDPFnxCQVwKVwH54I(modChatItem)).Add(modChatMsgItem);
					Kau1wNFJWMAlAkdVaDe7(wNd4XdjOANl, TviLtSFKSkPkkyMHHKwc(g29ZaMFKE0gw0UNyYBQI(150682), ybrmWeFKJEkWN7yvuLGE(n8XoMPFzGsx9WZC48fqV(modChatMsgItem), Formatting.None, new JsonConverter[0]), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));
					break;
				}
			}
			catch (LrException lrException)
			{
				errorMessage = (string)CBVmHHFJquBfWcQAvXsS(lrException);
			}
			catch (Exception exception)
			{
				errorMessage = LrErrorMsg.Error;
				ErrorLog.AddErrorLog(exception, (string)g29ZaMFKE0gw0UNyYBQI(647620));
			}
			// This runs on every path, so the page always gets exactly one completion call per
			// request.
			BPRuPgFKipr6fnLFR4j9(result, g29ZaMFKE0gw0UNyYBQI(9620), IyZEk5FJAvi0ap2xyCP4(success));
			BPRuPgFKipr6fnLFR4j9(result, g29ZaMFKE0gw0UNyYBQI(12008), ModChatItem.StringToToken(errorMessage));
			Kau1wNFJWMAlAkdVaDe7(wNd4XdjOANl, TviLtSFKSkPkkyMHHKwc(g29ZaMFKE0gw0UNyYBQI(647672), ybrmWeFKJEkWN7yvuLGE(result, Formatting.None, new JsonConverter[0]), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));
		}
	}
}

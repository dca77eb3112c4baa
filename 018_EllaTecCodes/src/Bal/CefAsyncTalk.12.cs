using System;
using System.Collections.Specialized;
using System.IO;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : Net.HtmlUI.JSObject
	{
		#region 发送，并取结果进行判断
		/// <summary>
		/// 发送，并取结果进行判断
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="fileName"></param>
		/// <param name="share"></param>
		/// <param name="app"></param>
		/// <returns></returns>
		bool SendSwtAndWaitResult(string filePath, string fileName, ModChatItem share, ModSwtPoolSyncItem app, out string result)
		{
			// This becomes true only after a successful post. The hand-over and forwarding steps
			// run after the post but before this assignment, so an exception from them leaves it
			// false even though the message was sent.
			bool flag = false;
			result = "";
			try
			{
				FileInfo fileInfo = new FileInfo(filePath);
				long length = fileInfo.Length;
				// Files longer than 30721111 bytes (about 29.3 MiB) throw here. The catch below
				// turns that into a false return with result set, so nothing is uploaded or
				// posted.
				if (length > 30721111L)
				{
					throw new Exception((string)g29ZaMFKE0gw0UNyYBQI(641876));
				}

				NameValueCollection postParamsNameValues = new NameValueCollection();
				HvimHXFzbuvJ4iR0QHxg(postParamsNameValues, g29ZaMFKE0gw0UNyYBQI(641898), g29ZaMFKE0gw0UNyYBQI(641918));
				HvimHXFzbuvJ4iR0QHxg(postParamsNameValues, g29ZaMFKE0gw0UNyYBQI(641934), g29ZaMFKE0gw0UNyYBQI(641954));

				// The size passed here is the same FileInfo length checked above, so the limit and
				// the reported size always agree.
				string uploadResponse = (string)IEs3VfFzPNkFNQDlbvtU(filePath, postParamsNameValues, fileName, fileInfo.Length.ToString(), ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(share)), cTOHbgFsRKQwpqcx1tgR(app), piiCKqFnokrgcs7Fc4KR(share), fIg2bdFKkbTHBn7vaSSe(share));
				JObject uploadJson = (JObject)FWHy9GFzEFdBBCvfPLvY(uploadResponse);
				string uploadCode = hOI95pFJnwWJ3yMgejI4(uploadJson, g29ZaMFKE0gw0UNyYBQI(186828)).ToString();
				// A code that does not match ends the method before any message is built or
				// posted, so a failed upload is never retried.
				if (!kCcWI6FsT5HcvGOK8cMB(uploadCode, g29ZaMFKE0gw0UNyYBQI(15808)))
				{
					throw new Exception((string)g29ZaMFKE0gw0UNyYBQI(641978));
				}

				string fileUrl = (string)F10EArFJbfXBIN5eWxPF(g29ZaMFKE0gw0UNyYBQI(642028), QfrHRbFJHgyYVvWglJyb(hOI95pFJnwWJ3yMgejI4(uploadJson, g29ZaMFKE0gw0UNyYBQI(642096)).ToString()));

				ModChatMsgItem modChatMsgItem = new ModChatMsgItem();
				GZvoR7FzvZarlHsP5ytr(modChatMsgItem, g29ZaMFKE0gw0UNyYBQI(36630));
				dXIZQFFzdwARpcrlyP1D(modChatMsgItem, false);
				tAQrONFzQV6RJy7b7qSo(modChatMsgItem, EnumMsgType.Voice);
				s9u1WqFz3Apd9l0uO6VY(modChatMsgItem, EnumMsgSource.Operator);
				iRnXw8FzwgMfsgRrMwIp(modChatMsgItem, cTOHbgFsRKQwpqcx1tgR(app));
				vhgwXtFzN9AVq79wayjF(modChatMsgItem, F10EArFJbfXBIN5eWxPF(g29ZaMFKE0gw0UNyYBQI(151874), fileUrl));
				R82YDnFz1v1QvbxsqLS9(modChatMsgItem, im7kLXFJ3HPqMDMS0MOI());

				Kau1wNFJWMAlAkdVaDe7(wNd4XdjOANl, TviLtSFKSkPkkyMHHKwc(g29ZaMFKE0gw0UNyYBQI(150682), n8XoMPFzGsx9WZC48fqV(modChatMsgItem)?.ToString(), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));

				string swtResult = string.Empty;
				string swtError = string.Empty;
				int retryCount = 0;
				// At most five posts are tried. The call with 100 runs only after a failed
				// attempt, never after the last success.
				while (retryCount < 5)
				{
					// This block sits inside the loop, so it runs again on every retry of the post
					// below, not once per file.
					if (eOsL3jFJdplitSf5KKWI(share) == EnumAppType.QQKF)
					{
						string qqError;
						string qqMessage = DaoQQKf.SendMessage(share, (string)cTOHbgFsRKQwpqcx1tgR(app), 3, filePath, out qqError);
						if (jqHRTnFJkll79es69PTm(qqMessage))
						{
							s6t29RFJ04vLDPaPC6sg(F10EArFJbfXBIN5eWxPF(g29ZaMFKE0gw0UNyYBQI(642116), qqMessage));
						}
						if (jqHRTnFJkll79es69PTm(qqError))
						{
							uTFqhPFzkjK8UF53PEyW(share, qqError);
						}
					}

					// The message is serialized again on every attempt because msgJson is passed
					// by ref and may be changed by the call. A string reused from a failed attempt
					// could carry that change into the next one.
					string msgJson = (string)XMVnrOFsHip1YdtOIaiD(modChatMsgItem);
					// Each attempt overwrites result. After five failed attempts flag stays false
					// and result holds only the last attempt's output.
					bool sent = DaoSwtServer.SendMsgToSwt(app, (string)piiCKqFnokrgcs7Fc4KR(share), ref msgJson, new JArray(), false, out swtResult, out result, out swtError);
					if (sent)
					{
						// DateTime.MaxValue is written to share only after a successful post. A
						// failed send leaves the earlier value in place.
						zcLsEfFzjJESuNCH9Qt2(share, DateTime.MaxValue);

						// The two robot branches are exclusive, and the first condition is checked
						// first. When both hold, only the first hand-over is attempted and the
						// reply data below is not sent.
						if (tSYHubFJL7PxWZdajDRC(share) && rK8Tl9FKn2lyOwCPRr70(cTOHbgFsRKQwpqcx1tgR(app), s29EDOFnEuMydWsG0Gc8(share)))
						{
							bool robotTakenOver = DaoACT_COMMON.swt_tuoguanrobot((string)fIg2bdFKkbTHBn7vaSSe(share), (string)FXvRvKFKjMENS61Use4f(share), (string)s29EDOFnEuMydWsG0Gc8(share), (string)piiCKqFnokrgcs7Fc4KR(share), (string)g29ZaMFKE0gw0UNyYBQI(642142), "", "", "", "", 99999999);
							if (robotTakenOver)
							{
								go5dVBFnJgnNoBGDmHIx(p6mr8pFnKcN788JIwkES(share), false);
								// This call and the others like it in the robot branches overwrite
								// result again. After a hand-over, result no longer holds the
								// post's output.
								DaoSwtServer.SwtReceviceData((string)fIg2bdFKkbTHBn7vaSSe(share), (string)FXvRvKFKjMENS61Use4f(share), (string)piiCKqFnokrgcs7Fc4KR(share), (string)g29ZaMFKE0gw0UNyYBQI(642162), out result);
								K4gyLdFnzRQDJt9Cqrv9(share, im7kLXFJ3HPqMDMS0MOI());
								iNB0myFzIUIQY5k3Qneh(((ModRobotHuaShuItem)p6mr8pFnKcN788JIwkES(share)).FollowUpQuestions);
							}
						}
						else if (tSYHubFJL7PxWZdajDRC(share) && rjBnwMFsUgTmPbL0Xo9X(cTOHbgFsRKQwpqcx1tgR(app), s29EDOFnEuMydWsG0Gc8(share)))
						{
							string robotCode = (string)TviLtSFKSkPkkyMHHKwc(g29ZaMFKE0gw0UNyYBQI(642216), cTOHbgFsRKQwpqcx1tgR(app), g29ZaMFKE0gw0UNyYBQI(642230));
							bool robotTakenOver = DaoACT_COMMON.swt_tuoguanrobot((string)fIg2bdFKkbTHBn7vaSSe(share), (string)FXvRvKFKjMENS61Use4f(share), (string)s29EDOFnEuMydWsG0Gc8(share), (string)piiCKqFnokrgcs7Fc4KR(share), robotCode, "", "", "", "", 99999999);
							if (robotTakenOver)
							{
								DaoSwtServer.SwtReceviceData((string)fIg2bdFKkbTHBn7vaSSe(share), (string)FXvRvKFKjMENS61Use4f(share), (string)piiCKqFnokrgcs7Fc4KR(share), (string)F10EArFJbfXBIN5eWxPF(g29ZaMFKE0gw0UNyYBQI(149336), robotCode), out result);
								iNB0myFzIUIQY5k3Qneh(((ModRobotHuaShuItem)p6mr8pFnKcN788JIwkES(share)).FollowUpQuestions);
							}
							string replyData = (string)sBHpggFKIisnyX7ryFeV(g29ZaMFKE0gw0UNyYBQI(149606), cTOHbgFsRKQwpqcx1tgR(app), g29ZaMFKE0gw0UNyYBQI(6568), s29EDOFnEuMydWsG0Gc8(share));
							DaoSwtServer.SwtReceviceData((string)fIg2bdFKkbTHBn7vaSSe(share), (string)FXvRvKFKjMENS61Use4f(share), (string)piiCKqFnokrgcs7Fc4KR(share), replyData, out result);
						}

						// Forwarding happens only for these app types and only after a successful
						// post. Other types get the post alone.
						if (eOsL3jFJdplitSf5KKWI(share) == EnumAppType.LKB)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(27944), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642248), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(app)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(piiCKqFnokrgcs7Fc4KR(share)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(share))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							// LKB sends "0" under this key, while the other platforms send "1".
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("0"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(app)));
							rMNOfAFzuejifB6yxjwh(postJson);
						}
						else if (eOsL3jFJdplitSf5KKWI(share) == EnumAppType.WKB)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(361846), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642298), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(app)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(piiCKqFnokrgcs7Fc4KR(share)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(share))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("1"));
							// A fresh Guid is made on every call, so the value differs even when
							// the same file is sent twice.
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(app)));
							// Only the WKB payload carries this setting, and it is read from
							// app.SwtSettingInfo at send time.
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642330), ModChatItem.StringToToken(p6DLlSFs4yCcmTjBSLN2(app.SwtSettingInfo, EnumSwtSettingParaKey.CurrentUserFriendlyName)));
							XDj799Fz4AhVpfuSlav4(postJson);
						}
						else if (eOsL3jFJdplitSf5KKWI(share) == EnumAppType.TouTiao || eOsL3jFJdplitSf5KKWI(share) == EnumAppType.DouYin)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(361846), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642298), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(app)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(piiCKqFnokrgcs7Fc4KR(share)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(share))));
							// TouTiao sends 0 and DouYin sends 1. This is the only field that
							// differs between the two platforms in this branch.
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(399444), JNaTCZFnCtj1lG0kIfWp(eOsL3jFJdplitSf5KKWI(share) == EnumAppType.TouTiao ? 0 : 1));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("1"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(app)));
							PTKYBnFz9GUkcYlv80wN(postJson);
						}
						else if (eOsL3jFJdplitSf5KKWI(share) == EnumAppType.BDMA)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(361846), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642298), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(NmURPnFJpdGxcwen6l4G(app)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(piiCKqFnokrgcs7Fc4KR(share)));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(ANj2DvFJZO6NPHSwdxSP(x2cBSZFJoiCiKp8NjSbf(share))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("1"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(cTOHbgFsRKQwpqcx1tgR(app)));
							nw6mEhFzycPy49NFvpTK(postJson);
						}

						// The break after a success means the robot hand-over and the forwarding
						// below run at most once, even though they sit inside the retry loop.
						flag = true;
						break;
					}

					retryCount++;
					s7OcKSFzMEtANHrjGkw6(100);
				}
			}
			catch (Exception ex)
			{
				// Any exception, including one thrown inside the retry loop, ends the method at
				// once. No further attempts are made and result is replaced with the value derived
				// from the exception.
				result = (string)CBVmHHFJquBfWcQAvXsS(ex);
				ErrorLog.AddErrorLog(ex, (string)g29ZaMFKE0gw0UNyYBQI(641714));
			}
			return flag;
		}
		#endregion
	}
}

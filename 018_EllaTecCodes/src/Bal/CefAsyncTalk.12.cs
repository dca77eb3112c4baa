/*
 * Sends a recorded voice file to a chat visitor. It checks the file size, uploads the file, builds
 * a URL from the upload reply, and shows an operator voice message in the hosted page. It then
 * tries up to five times to push that message to the SWT server. After a successful push it
 * updates the session's robot hosting state and, for the LKB, WKB, TouTiao/DouYin and BDMA app
 * types, posts the file details to that platform's server. Any exception ends the method, puts its
 * message in result, is logged, and leaves the return value false.
 */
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
			// Only the success branch of the send loop sets this to true, and it does so after the
			// platform post, so an exception in that post still returns false.
			bool flag = false;
			// This is later overwritten by each SendMsgToSwt attempt, by the robot notifications,
			// or by an exception message.
			result = "";
			try
			{
				FileInfo fileInfo = new FileInfo(filePath);
				// A missing file throws FileNotFoundException here, and the catch below handles
				// it.
				long length = fileInfo.Length;
				// A file of exactly 30721111 bytes passes; one byte more throws before anything is
				// uploaded.
				if (length > 30721111L)
				{
					throw new Exception((string)g29ZaMFKE0gw0UNyYBQI(641876));
				}

				NameValueCollection postParamsNameValues = new NameValueCollection();
				postParamsNameValues.Add(g29ZaMFKE0gw0UNyYBQI(641898), g29ZaMFKE0gw0UNyYBQI(641918));
				postParamsNameValues.Add(g29ZaMFKE0gw0UNyYBQI(641934), g29ZaMFKE0gw0UNyYBQI(641954));

				// The length goes to the upload as a decimal string, together with the visitor,
				// operator, session and app identifiers.
				string uploadResponse = (string)RecordSoundUtil.UploadFileToServerVoicePackage(filePath, postParamsNameValues, fileName, fileInfo.Length.ToString(), share.SwtVisitorInfo.VisitorID, app.SyncUID, share.SessionID, share.AppID);
				// A reply that is not JSON makes Parse throw, and the method then returns false
				// with the parse error in result.
				JObject uploadJson = (JObject)JObject.Parse(uploadResponse);
				// If the key is absent, the indexer yields null and ToString throws, which is
				// handled the same way.
				string uploadCode = uploadJson[g29ZaMFKE0gw0UNyYBQI(186828)].ToString();
				// The comparison is ordinal and case-sensitive, so any other reply code aborts
				// before the message is shown or sent.
				if (!string.Equals(uploadCode, g29ZaMFKE0gw0UNyYBQI(15808)))
				{
					throw new Exception((string)g29ZaMFKE0gw0UNyYBQI(641978));
				}

				// The stored URL is a fixed prefix plus the URL-decoded path from the upload
				// reply.
				string fileUrl = (string)string.Concat(g29ZaMFKE0gw0UNyYBQI(642028), BelnoRix.ToUrlDecode((string)uploadJson[g29ZaMFKE0gw0UNyYBQI(642096)].ToString()));

				ModChatMsgItem modChatMsgItem = new ModChatMsgItem();
				modChatMsgItem.MsgID = g29ZaMFKE0gw0UNyYBQI(36630);
				modChatMsgItem.IsRead = false;
				modChatMsgItem.MsgType = EnumMsgType.Voice;
				modChatMsgItem.MsgSource = EnumMsgSource.Operator;
				modChatMsgItem.MsgOperator = app.SyncUID;
				modChatMsgItem.MsgContent = string.Concat(g29ZaMFKE0gw0UNyYBQI(151874), fileUrl);
				// The timestamp is local time, taken once, so every retry sends the same MsgTime.
				modChatMsgItem.MsgTime = DateTime.Now;

				// The message is shown in the page before any send attempt, so it stays visible
				// even when all five attempts fail.
				_parentForm.ExecuteJavascript(string.Concat(g29ZaMFKE0gw0UNyYBQI(150682), modChatMsgItem.GetJson()?.ToString(), g29ZaMFKE0gw0UNyYBQI(5840)), g29ZaMFKE0gw0UNyYBQI(13452));

				string swtResult = string.Empty;
				string swtError = string.Empty;
				int retryCount = 0;
				// Each pass makes one SWT attempt; a success breaks out early.
				while (retryCount < 5)
				{
					// This QQKF send sits inside the loop, so it runs again on every pass whose
					// SWT attempt fails.
					if (share.AppType == EnumAppType.QQKF)
					{
						string qqError;
						string qqMessage = DaoQQKf.SendMessage(share, (string)app.SyncUID, 3, filePath, out qqError);
						if (!string.IsNullOrEmpty(qqMessage))
						{
							// A non-empty return from SendMessage is passed to
							// LrException.ThrowException with a prefix.
							LrException.ThrowException(string.Concat(g29ZaMFKE0gw0UNyYBQI(642116), qqMessage));
						}
						if (!string.IsNullOrEmpty(qqError))
						{
							// job stands nowhere: uTFqhPFzkjK8UF53PEyW(share, qqError);
						}
					}

					// The JSON is rebuilt on every pass because SendMsgToSwt takes it by ref and
					// may change it.
					string msgJson = (string)modChatMsgItem.GetJson().ToString(Newtonsoft.Json.Formatting.None);
					// result is overwritten on every attempt, so after five failures it holds the
					// last attempt's value.
					bool sent = DaoSwtServer.SendMsgToSwt(app, (string)share.SessionID, ref msgJson, new JArray(), false, out swtResult, out result, out swtError);
					if (sent)
					{
						// DateTime.MaxValue is set once the message has reached SWT.
						share.ChatTransferTime = DateTime.MaxValue;

						// This case applies when a robot hosts the session and the sender is the
						// session's own operator.
						if (share.IsTuoGuanRobot && string.Equals(app.SyncUID, share.Operator))
						{
							// The call uses a fixed code and 99999999 as its last argument.
							bool robotTakenOver = DaoACT_COMMON.swt_tuoguanrobot((string)share.AppID, (string)share.AppUserId, (string)share.Operator, (string)share.SessionID, (string)g29ZaMFKE0gw0UNyYBQI(642142), "", "", "", "", 99999999);
							if (robotTakenOver)
							{
								// Auto-hosting stays off from now on, and the shift time and
								// cleared follow-up questions record the change.
								share.RobotHuaShuInfo.IsCanAutoTuoGuanRobot = false;
								DaoSwtServer.SwtReceviceData((string)share.AppID, (string)share.AppUserId, (string)share.SessionID, (string)g29ZaMFKE0gw0UNyYBQI(642162), out result);
								share.LastTuoGuanRobotShiftTime = DateTime.Now;
								((ModRobotHuaShuItem)share.RobotHuaShuInfo).FollowUpQuestions.Clear();
							}
						}
						else if (share.IsTuoGuanRobot && !string.Equals(app.SyncUID, share.Operator))
						{
							// The robot code wraps the sending operator's SyncUID, so it differs
							// from the code used when the operator is the sender.
							string robotCode = (string)string.Concat(g29ZaMFKE0gw0UNyYBQI(642216), app.SyncUID, g29ZaMFKE0gw0UNyYBQI(642230));
							bool robotTakenOver = DaoACT_COMMON.swt_tuoguanrobot((string)share.AppID, (string)share.AppUserId, (string)share.Operator, (string)share.SessionID, robotCode, "", "", "", "", 99999999);
							if (robotTakenOver)
							{
								DaoSwtServer.SwtReceviceData((string)share.AppID, (string)share.AppUserId, (string)share.SessionID, (string)string.Concat(g29ZaMFKE0gw0UNyYBQI(149336), robotCode), out result);
								((ModRobotHuaShuItem)share.RobotHuaShuInfo).FollowUpQuestions.Clear();
							}
							// This notification is sent whether or not swt_tuoguanrobot succeeded,
							// and it names both the sender and the session operator.
							string replyData = (string)string.Concat(g29ZaMFKE0gw0UNyYBQI(149606), app.SyncUID, g29ZaMFKE0gw0UNyYBQI(6568), share.Operator);
							DaoSwtServer.SwtReceviceData((string)share.AppID, (string)share.AppUserId, (string)share.SessionID, replyData, out result);
						}

						// Each platform branch posts the same site, session and visitor fields.
						// LKB differs from the others in its file-path and file-name keys, sends
						// "0" instead of "1", and adds no GUID field.
						if (share.AppType == EnumAppType.LKB)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(27944), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642248), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(app.SiteId));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(share.SessionID));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(share.SwtVisitorInfo.VisitorID));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("0"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(app.SyncUID));
							DaoLkbServer.SendMessage(postJson);
						}
						else if (share.AppType == EnumAppType.WKB)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(361846), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642298), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(app.SiteId));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(share.SessionID));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(share.SwtVisitorInfo.VisitorID));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("1"));
							// A new GUID is generated for every post, formatted with the looked-up
							// format string.
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(app.SyncUID));
							// Only the WKB post carries the operator's friendly name, read from
							// the app's SWT settings.
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642330), ModChatItem.StringToToken(((ModSwtSetting)app.SwtSettingInfo).GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserFriendlyName)));
							DaoWkbServer.SendMessage(postJson);
						}
						else if (share.AppType == EnumAppType.TouTiao || share.AppType == EnumAppType.DouYin)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(361846), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642298), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(app.SiteId));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(share.SessionID));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(share.SwtVisitorInfo.VisitorID));
							// TouTiao maps to 0 and DouYin to 1 in this field.
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(399444), ModChatItem.IntToToken(share.AppType == EnumAppType.TouTiao ? 0 : 1));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("1"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(app.SyncUID));
							DaoBDTTServer.SendMessage(postJson);
						}
						else if (share.AppType == EnumAppType.BDMA)
						{
							JObject fileJson = new JObject();
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(361846), ModChatItem.StringToToken(filePath));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(642298), ModChatItem.StringToToken(fileName));
							ModChatItem.AddJsonValue(fileJson, g29ZaMFKE0gw0UNyYBQI(112844), ModChatItem.StringToToken(g29ZaMFKE0gw0UNyYBQI(642258)));

							JObject postJson = new JObject();
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(9798), ModChatItem.StringToToken(app.SiteId));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(5586), ModChatItem.StringToToken(share.SessionID));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(24420), ModChatItem.StringToToken(share.SwtVisitorInfo.VisitorID));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(23964), fileJson);
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(33236), ModChatItem.StringToToken("1"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(120304), ModChatItem.StringToToken(Guid.NewGuid().ToString((string)g29ZaMFKE0gw0UNyYBQI(157418))));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(20826), ModChatItem.StringToToken("2"));
							ModChatItem.AddJsonValue(postJson, g29ZaMFKE0gw0UNyYBQI(642272), ModChatItem.StringToToken(app.SyncUID));
							DaoBdmaServer.SendMessage(postJson);
						}

						// The flag is set only after the robot steps and the platform post have
						// finished without throwing.
						flag = true;
						break;
					}

					retryCount++;
					// This blocks the calling thread. Five failed attempts add five 100 ms waits,
					// about 500 ms in total, before the method returns false.
					System.Threading.Thread.Sleep(100);
				}
			}
			catch (Exception ex)
			{
				// The exception message replaces whatever result held, so callers see the failure
				// reason.
				result = (string)ex.Message;
				ErrorLog.AddErrorLog(ex, (string)g29ZaMFKE0gw0UNyYBQI(641714));
			}
			return flag;
		}
		#endregion
	}
}

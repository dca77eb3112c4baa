/*
 * Posts chat content to a remote HTTP service in three forms: a text message, an image and a file.
 * Each method checks its ids and looks up the pool sync item for swtId and swtDlgType in
 * AsApplication.SwtTaskList. It then builds a fresh POST wwHttp whose form keys carry the inputs
 * and a timestamp, and sends it to a URL holding the current tick count. A reply counts as success
 * only when it parses as a JSON object whose Description converts to 0. Each method makes at most
 * two attempts, logs the last failure, and returns false on bad input, failure or exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
	public partial class Dao360TGServerPlus
	{
		/// <summary>
		/// Sends a text message. The trimmed dlr1Words is required and goes out base64-safe as
		/// WordQueryClass, while dlg1Words is sent untouched as Words.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool 发言(string dlg1Id, string dlr1Id, string dlg1Words, string dlg1PassBackParam, string dlr1PassBackParam, string atMemberAccount, string atMemberRemark, string atMobilePhone, string dlr1Words, string usrDlgIds, string swtId, string swtDlgType)
		{
			bool result = false;
			try
			{
				// The trimmed copy is what gets validated and encoded; if it is null or empty, the
				// call returns false before any request.
				string value = dlr1Words.TrimString();
				if (string.IsNullOrEmpty(value))
				{
					result = false;
				}
				else if (!dlg1Id.IsNotEmpty() || !dlr1Id.IsNotEmpty())
				{
					result = false;
				}
				else
				{
					// The pool item is required, and a null lookup means no request is made. Its
					// settings supply the friendly name posted with the message.
					ModSwtPoolSyncItem modSwtPoolSyncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.DataItem(swtId, swtDlgType);
					if (modSwtPoolSyncItem == null)
					{
						result = false;
					}
					else
					{
						string cnName = string.Empty;
						cnName = modSwtPoolSyncItem.SwtSettingInfo.GetPara(EnumSwtSettingParaKey.CurrentUserFriendlyName);
						// flag marks that one attempt has already failed, so the loop runs once or
						// twice. Example: if the first reply has Description 1, flag becomes true
						// and the loop posts again. A second reply with Description 0 returns
						// true, while another failure logs the reply text and returns false.
						bool flag = false;
						while (true)
						{
							// A new wwHttp and a new tick count are made on each pass, so the
							// second attempt is built from scratch.
							wwHttp selHttp = new wwHttp();
							selHttp.IsBack = true;
							selHttp.Method = RequestMethods.Post;
							// Form keys are named by the service, not by the parameters:
							// dlg1PassBackParam travels as CreateTime and dlr1PassBackParam as
							// WordType.
							selHttp.AddPostKey("Charset", "");
							selHttp.AddPostKey("UserAgent", HttpHelper.FormatUserAgent(HttpHelper.GetUserAgent()));
							selHttp.AddPostKey("GroupId", dlg1Id);
							selHttp.AddPostKey("UserGroupId", dlr1Id);
							selHttp.AddPostKey("Words", dlg1Words);
							selHttp.AddPostKey("CreateTime", dlg1PassBackParam);
							selHttp.AddPostKey("WordType", dlr1PassBackParam);
							selHttp.AddPostKey("AccountNumber", atMemberAccount);
							selHttp.AddPostKey("MobilePhone", atMobilePhone);
							selHttp.AddPostKey("NickName", atMemberRemark);
							selHttp.AddPostKey("WordQueryClass", value.ToBase64Safe());
							selHttp.AddPostKey("ChatKind", swtDlgType);
							selHttp.AddPostKey("CurrentUserFriendlyName", cnName);
							selHttp.AddPostKey("Dynamic", usrDlgIds);
							selHttp.AddPostKey("CreateTimeSwift", Uri.EscapeDataString(DateTimeExtends.GetNowString()));
							// ticks goes into the URL as t, while the builder below starts with
							// ticks + 10; for ticks 1000 the first field is 1010.
							long ticks = DateTimeExtends.Now.Ticks;
							char c = '\u0015';
							StringBuilder stringBuilder = new StringBuilder();
							stringBuilder.Append(ticks + 10L).Append(c);
							stringBuilder.Append(HttpHelper.FormatUserAgent(HttpHelper.GetUserAgent())).Append(c);
							stringBuilder.Append(dlg1Id).Append(c);
							stringBuilder.Append(dlr1Id).Append(c);
							stringBuilder.Append(dlg1Words).Append(c);
							stringBuilder.Append(dlg1PassBackParam).Append(c);
							stringBuilder.Append(dlr1PassBackParam).Append(c);
							stringBuilder.Append(atMemberAccount).Append(c);
							stringBuilder.Append(atMobilePhone).Append(c);
							stringBuilder.Append(atMemberRemark).Append(c);
							stringBuilder.Append(value.ToBase64Safe()).Append(c);
							stringBuilder.Append(swtDlgType).Append(c);
							stringBuilder.Append(cnName).Append(c);
							stringBuilder.Append(usrDlgIds).Append(c);
							stringBuilder.Append(Uri.EscapeDataString(DateTimeExtends.GetNowString())).Append(c);
							// The request goes to the fixed service address with t set to ticks.
							string url = string.Format("{0}?t={1}", "https://service.example", ticks, Uri.EscapeDataString(SyvoNo.Encrypt(stringBuilder.ToString())));
							string text = selHttp.SendAndGetResString(url);
							// A transport error on the first pass retries at once. On the second
							// pass the whole wwHttp object is logged as JSON and false is
							// returned.
							if (selHttp.Error)
							{
								if (!flag)
								{
									flag = true;
									continue;
								}
								bool result2 = false;
								LogHelper.Error("logTxt" + JSONHelper.ToJson(selHttp));
								result = result2;
								break;
							}
							else
							{
								// A reply that is not JSON is swallowed here, so it counts as a
								// failed attempt rather than an exception.
								JObject jobject = null;
								if (text.IsNotEmpty())
								{
									try
									{
										jobject = (JObject)JsonConvert.DeserializeObject(text);
									}
									catch
									{
									}
								}
								// Success needs a non-empty object with a Description that
								// converts to 0; a missing key or any other value is a failure.
								if (jobject != null && jobject.Count > 0 && jobject["Description"] != null && jobject.GetValue("Description").ToInt() == 0)
								{
									result = true;
									break;
								}
								if (flag)
								{
									bool result3 = false;
									LogHelper.Error("logTxt" + text);
									result = result3;
									break;
								}
								flag = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, including a failed cast of the pool item, is logged through its
				// base exception and leaves the result false.
				LogHelper.Error("logTxt" + ex.GetBaseException().ToString());
			}
			return result;
		}

		/// <summary>
		/// Sends an image that is already encoded as base64-safe text in BigImgFile. Only the two
		/// ids are checked, and the pool item serves solely as a gate; retry and success rules
		/// match the text method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool 发言图片(string dlg1Id, string dlr1Id, string dlg1PassBackParam, string dlr1PassBackParam, string bigImgFileBase64Safe, string usrDlgIds, string swtId, string swtDlgType)
		{
			bool result = false;
			try
			{
				if (string.IsNullOrEmpty(dlg1Id) || string.IsNullOrEmpty(dlr1Id))
				{
					result = false;
				}
				else
				{
					ModSwtPoolSyncItem modSwtPoolSyncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.DataItem(swtId, swtDlgType);
					if (modSwtPoolSyncItem == null)
					{
						result = false;
					}
					else
					{
						bool flag = false;
						while (true)
						{
							wwHttp selHttp = new wwHttp();
							selHttp.IsBack = true;
							selHttp.Method = RequestMethods.Post;
							selHttp.AddPostKey("Charset", "");
							selHttp.AddPostKey("UserAgent", HttpHelper.FormatUserAgent(HttpHelper.GetUserAgent()));
							selHttp.AddPostKey("GroupId", dlg1Id);
							selHttp.AddPostKey("UserGroupId", dlr1Id);
							selHttp.AddPostKey("CreateTime", dlg1PassBackParam);
							selHttp.AddPostKey("WordType", dlr1PassBackParam);
							// The image string is posted and put into the builder as given, with
							// no encoding done here.
							selHttp.AddPostKey("BigImgFile", bigImgFileBase64Safe);
							selHttp.AddPostKey("ChatKind", swtDlgType);
							selHttp.AddPostKey("Dynamic", usrDlgIds);
							selHttp.AddPostKey("CreateTimeSwift", Uri.EscapeDataString(DateTimeExtends.GetNowString()));
							// As in the text method, the URL carries ticks and the builder begins
							// with ticks + 10.
							long ticks = DateTimeExtends.Now.Ticks;
							char c = '\u0015';
							StringBuilder stringBuilder = new StringBuilder();
							stringBuilder.Append(ticks + 10L).Append(c);
							stringBuilder.Append(HttpHelper.FormatUserAgent(HttpHelper.GetUserAgent())).Append(c);
							stringBuilder.Append(dlg1Id).Append(c);
							stringBuilder.Append(dlr1Id).Append(c);
							stringBuilder.Append(dlg1PassBackParam).Append(c);
							stringBuilder.Append(dlr1PassBackParam).Append(c);
							stringBuilder.Append(bigImgFileBase64Safe).Append(c);
							stringBuilder.Append(swtDlgType).Append(c);
							stringBuilder.Append(usrDlgIds).Append(c);
							stringBuilder.Append(Uri.EscapeDataString(DateTimeExtends.GetNowString())).Append(c);
							string url = string.Format("{0}?t={1}", "https://service.example", ticks, Uri.EscapeDataString(SyvoNo.Encrypt(stringBuilder.ToString())));
							string text = selHttp.SendAndGetResString(url);
							// Same two-pass rule: one silent retry after a transport error, then
							// the request object is logged and false is returned.
							if (selHttp.Error)
							{
								if (!flag)
								{
									flag = true;
									continue;
								}
								bool result2 = false;
								LogHelper.Error("logTxt" + JSONHelper.ToJson(selHttp));
								result = result2;
								break;
							}
							else
							{
								JObject jobject = null;
								if (text.IsNotEmpty())
								{
									try
									{
										jobject = (JObject)JsonConvert.DeserializeObject(text);
									}
									catch
									{
									}
								}
								if (jobject != null && jobject.Count > 0 && jobject["Description"] != null && jobject.GetValue("Description").ToInt() == 0)
								{
									result = true;
									break;
								}
								if (flag)
								{
									bool result3 = false;
									LogHelper.Error("logTxt" + text);
									result = result3;
									break;
								}
								flag = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error("logTxt" + ex.GetBaseException().ToString());
			}
			return result;
		}

		/// <summary>
		/// Sends a file together with a list of chat-kind names, and fileKind decides how that list
		/// is built. The list is sent as JSON, then base64-safe, under BigFileExt.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool 发言文件(string dlg1Id, string dlr1Id, string dlg1PassBackParam, string smallFileBase64Safe, string dlr1PassBackParam, string atMemberAccount, string bigFileBase64Safe, string fileKind, string chatKindCodes, string chatKindName, string fileData, string swtId, string swtDlgType)
		{
			bool result = false;
			try
			{
				if (string.IsNullOrEmpty(dlg1Id) || string.IsNullOrEmpty(dlr1Id))
				{
					result = false;
				}
				else
				{
					ModSwtPoolSyncItem modSwtPoolSyncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.DataItem(swtId, swtDlgType);
					if (modSwtPoolSyncItem == null)
					{
						result = false;
					}
					else
					{
						string value = string.Empty;
						List<string> list = new List<string>();
						// For fileKind equal to 2.ToStr(), chatKindCodes is a '|'-separated list
						// of codes mapped to names from the pool item's ChatKindList. Example:
						// "a||b" splits into a and b, and if only a matches, with name X, the list
						// is ["X"]. Codes with no match or an empty name are dropped.
						if (fileKind == 2.ToStr())
						{
							// Any error while mapping is swallowed, keeping whatever names were
							// added so far, so the file is still sent.
							try
							{
								List<ModSwtChatKindItem> chatKindList = modSwtPoolSyncItem.ChatKindList.GetList();
								if (!string.IsNullOrEmpty(chatKindCodes) && chatKindList != null && chatKindList.Count > 0)
								{
									string[] array = chatKindCodes.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
									if (array.Length != 0)
									{
										foreach (string code in array)
										{
											ModSwtChatKindItem modSwtChatKindItem = chatKindList.Where(item => item.Code == code).FirstOrDefault();
											if (modSwtChatKindItem != null && !string.IsNullOrEmpty(modSwtChatKindItem.Name))
											{
												list.Add(modSwtChatKindItem.Name);
											}
										}
									}
								}
							}
							catch
							{
							}
						}
						else if (fileKind == 1.ToStr())
						{
							// Kind 1 and any other value both send chatKindName alone as a
							// one-item list.
							list.Add(chatKindName.ToStr());
						}
						else
						{
							list.Add(chatKindName.ToStr());
						}
						// An empty list, such as kind 2 with no matched codes, serializes to [].
						value = JsonConvert.SerializeObject(list);
						// "f" is posted as SendTimeInterval and also goes into the builder.
						string value2 = "f";
						bool flag = false;
						while (true)
						{
							wwHttp selHttp2 = new wwHttp();
							selHttp2.IsBack = true;
							selHttp2.Method = RequestMethods.Post;
							selHttp2.AddPostKey("Charset", "");
							selHttp2.AddPostKey("UserAgent", HttpHelper.FormatUserAgent(HttpHelper.GetUserAgent()));
							selHttp2.AddPostKey("GroupId", dlg1Id);
							selHttp2.AddPostKey("UserGroupId", dlr1Id);
							selHttp2.AddPostKey("CreateTime", dlg1PassBackParam);
							selHttp2.AddPostKey("SmallFile", smallFileBase64Safe);
							selHttp2.AddPostKey("WordType", dlr1PassBackParam);
							selHttp2.AddPostKey("AccountNumber", atMemberAccount);
							selHttp2.AddPostKey("BigFile", bigFileBase64Safe);
							selHttp2.AddPostKey("FileKind", fileKind);
							// chatKindCodes is sent raw as BigFileName, alongside the mapped names
							// in BigFileExt.
							selHttp2.AddPostKey("BigFileName", chatKindCodes);
							selHttp2.AddPostKey("BigFileExt", value.ToBase64Safe());
							selHttp2.AddPostKey("ImageOrFile", fileData);
							selHttp2.AddPostKey("SendTimeInterval", value2);
							selHttp2.AddPostKey("ChatKind", swtDlgType);
							selHttp2.AddPostKey("CreateTimeSwift", Uri.EscapeDataString(DateTimeExtends.GetNowString()));
							long ticks = DateTimeExtends.Now.Ticks;
							char c = '\u0015';
							StringBuilder stringBuilder = new StringBuilder();
							// The builder repeats the form values in form-key order, so both lists
							// must change together.
							stringBuilder.Append(ticks + 10L).Append(c);
							stringBuilder.Append(HttpHelper.FormatUserAgent(HttpHelper.GetUserAgent())).Append(c);
							stringBuilder.Append(dlg1Id).Append(c);
							stringBuilder.Append(dlr1Id).Append(c);
							stringBuilder.Append(dlg1PassBackParam).Append(c);
							stringBuilder.Append(smallFileBase64Safe).Append(c);
							stringBuilder.Append(dlr1PassBackParam).Append(c);
							stringBuilder.Append(atMemberAccount).Append(c);
							stringBuilder.Append(bigFileBase64Safe).Append(c);
							stringBuilder.Append(chatKindCodes).Append(c);
							stringBuilder.Append(value.ToBase64Safe()).Append(c);
							stringBuilder.Append(fileData).Append(c);
							stringBuilder.Append(value2).Append(c);
							stringBuilder.Append(swtDlgType).Append(c);
							stringBuilder.Append(Uri.EscapeDataString(DateTimeExtends.GetNowString())).Append(c);
							string url = string.Format("{0}?t={1}", "https://service.example", ticks, Uri.EscapeDataString(SyvoNo.Encrypt(stringBuilder.ToString())));
							string text4 = selHttp2.SendAndGetResString(url);
							// A transport error retries once; a second one logs the request object
							// as JSON and returns false.
							if (selHttp2.Error)
							{
								if (!flag)
								{
									flag = true;
									continue;
								}
								bool result2 = false;
								LogHelper.Error("logTxt" + JSONHelper.ToJson(selHttp2));
								result = result2;
								break;
							}
							else
							{
								JObject jobject2 = null;
								if (text4.IsNotEmpty())
								{
									try
									{
										jobject2 = (JObject)JsonConvert.DeserializeObject(text4);
									}
									catch
									{
									}
								}
								if (jobject2 != null && jobject2.Count > 0 && jobject2["Description"] != null && jobject2.GetValue("Description").ToInt() == 0)
								{
									result = true;
									break;
								}
								if (flag)
								{
									bool result3 = false;
									LogHelper.Error("logTxt" + text4);
									result = result3;
									break;
								}
								flag = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error("logTxt" + ex.GetBaseException().ToString());
			}
			return result;
		}
	}
}

/*
 * Turns chat history for a bound account and target into JSON objects and passes each one to a
 * JavaScript callback object. One path reads a DataSet: rows in its first table are keyed by
 * userId, and an optional second table holds items from which flags and counts are derived for
 * each row. The other path reads an HTTP result whose entries already carry those values. Both
 * paths emit the same field set and call the callback synchronously, once per emitted entry.
 */
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.DouYin;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using Net.HtmlUI;
using Dapper;

namespace EllaTec.Codes.Bal
{
	public partial class CefAsyncTalk : JSObject
	{
		/// <summary>
		/// Emits one object per row with a positive userId. For each such row the whole second
		/// table is scanned, so the work grows with rows times items. Nothing is emitted when the
		/// DataSet is null or has no tables.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadLocalHistory(object callback, int type, DateTime startTime, DateTime endTime, dynamic account, dynamic target)
		{
			DataSet dataSet = DaoDouYinHistory.HttpGetDouYinHistory(type, startTime, endTime, account, target);
			if (dataSet == null || dataSet.Tables.Count <= 0)
			{
				return;
			}
			DataTable dataTable = dataSet.Tables[0];
			foreach (DataRow row in dataTable.Rows)
			{
				int userId = Convert.ToInt32(row["userId"]);
				if (userId <= 0)
				{
					continue;
				}
				JObject obj = new JObject();
				obj["userId"] = userId;
				obj["uniqueId"] = row["uniqueId"].ToString();
				obj["sec_uid"] = row["sec_uid"].ToString();
				obj["nickName"] = (string)account.GetBindControlText();
				// Every backslash is doubled before it reaches the callback, so "a\b" arrives as
				// "a\\b".
				obj["content"] = Convert.ToString(row["content"]).Replace("\\", "\\\\");
				obj["message"] = Convert.ToString(row["message"]).Replace("\\", "\\\\");
				bool msgAvatarReplace = false;
				bool showCustomMsg = false;
				bool showAudioMsg = false;
				int limitType = 0;
				int imageListAudio = 0;
				// The flags and counts stay at 0 unless exactly two tables came back.
				if (dataSet.Tables.Count == 2)
				{
					DataTable itemTable = dataSet.Tables[1];
					foreach (DataRow itemRow in itemTable.Rows)
					{
						int douyinId = Convert.ToInt32(itemRow["douyinId"]);
						// Only items whose douyinId equals this row's userId contribute; items
						// with a non-positive douyinId are skipped.
						if (douyinId <= 0 || douyinId != userId)
						{
							continue;
						}
						int msgType = Convert.ToInt32(itemRow["sendId"]);
						string imageUrl = Convert.ToString(itemRow["imageurl"]);
						if (msgType == 31)
						{
							imageUrl = "{prefix}" + imageUrl;
						}
						string addTime = Convert.ToString(itemRow["addtime"]);
						switch (msgType)
						{
						case 1:
							if (imageUrl.StartsWith("{custom}"))
							{
								showCustomMsg = true;
							}
							break;
						case 2:
							// Counts every sendId 2 item, even when none of its comma-separated
							// paths exists on disk.
							limitType++;
							string[] images = imageUrl.Replace("{old}", "{new}").Split(new char[1]
							{
								','
							}, StringSplitOptions.RemoveEmptyEntries);
							for (int j = 0; j < images.Length; j++)
							{
								if (File.Exists(images[j]))
								{
									msgAvatarReplace = true;
									break;
								}
							}
							break;
						case 3:
							if (!string.IsNullOrEmpty(addTime))
							{
								// Writes to the shared account object as a side effect, apart from
								// counting the item.
								account.UpdateTime = DateTime.Now;
								imageListAudio++;
							}
							break;
						case 26:
							// "a|b" splits into two parts and sets the flag; a value with no '|'
							// does not.
							if (imageUrl.Split('|').Length > 1)
							{
								msgAvatarReplace = true;
							}
							break;
						case 58:
							if (!string.IsNullOrEmpty(imageUrl) && !imageUrl.ToLower().Contains("{audio}"))
							{
								showAudioMsg = true;
								// The flag is set only if the text contains at least one tag pair,
								// such as "<b>x</b>".
								if (Regex.Matches(imageUrl, "<[^>]*>(.*)</[^>]*>", RegexOptions.IgnoreCase).Count > 0)
								{
									msgAvatarReplace = true;
								}
							}
							break;
						}
					}
				}
				obj["msgAvatarReplace"] = msgAvatarReplace ? 1 : 0;
				obj["showCustomMsg"] = showCustomMsg ? 1 : 0;
				obj["showAudioMsg"] = showAudioMsg ? 1 : 0;
				obj["limitType"] = limitType;
				obj["imageListAudio"] = imageListAudio;
				((JSObject)callback).ExecuteFunction(obj);
			}
		}

		/// <summary>
		/// Requests up to 100 entries through the overload that returns a typed list. It emits
		/// every entry in reversed order, and the positional index serves as userId.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadHttpHistory(object callback, DateTime startTime, DateTime endTime, dynamic account, dynamic target)
		{
			string address = "";
			if (account.GetBindControlValue() != null && account.GetBindControlValue().ContainsKey("fg_userLimitStatus"))
			{
				// The address stays empty unless the bound values contain this key.
				address = account.GetBindControlValue()["fg_userLimitStatus"].ToString();
			}
			string address2 = "";
			if (((string)account.BindElement.Value).Contains("&"))
			{
				// Only the text before the first '&' is used, so "abc&x=1" yields "abc".
				address2 = ((string)account.BindElement.Value).Split('&')[0];
			}
			else
			{
				address2 = (string)account.BindElement.Value;
			}
			// Moves the end to 23:59:59 on its own date, so the whole last day is requested.
			endTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, 23, 59, 59);
			DouYinHistoryChat douYinHistoryChat = DaoDouYinHistory.HttpGetDouYinHistory((string)target.GetBindControlText(), address, address2, 100, 1, startTime, endTime);
			if (douYinHistoryChat == null || douYinHistoryChat.list.Count <= 0)
			{
				return;
			}
			// The reversal happens in place and comes before numbering, so userId 0 belongs to the
			// entry that was last in the returned list.
			douYinHistoryChat.list.Reverse();
			for (int index = 0; index < douYinHistoryChat.list.Count; index++)
			{
				DouYinHistoryChatItem douYinHistoryChatItem = douYinHistoryChat.list[index];
				JObject jObject = new JObject();
				jObject["userId"] = index;
				jObject["uniqueId"] = douYinHistoryChatItem.uniqueId;
				jObject["sec_uid"] = douYinHistoryChatItem.sec_uid;
				jObject["nickName"] = (string)account.GetBindControlText();
				jObject["content"] = Convert.ToString(douYinHistoryChatItem.content).Replace("\\", "\\\\");
				// This path always sends an empty message and 0 for showCustomMsg and
				// showAudioMsg. Only the other three fields come from the entry.
				jObject["message"] = "";
				bool msgAvatarReplace = Convert.ToBoolean(douYinHistoryChatItem.msgAvatarReplace);
				bool showCustomMsg = false;
				bool showAudioMsg = false;
				int limitType = Convert.ToInt32(douYinHistoryChatItem.limitType);
				int imageListAudio = Convert.ToInt32(douYinHistoryChatItem.imageListAudio);
				jObject["msgAvatarReplace"] = msgAvatarReplace ? 1 : 0;
				jObject["showCustomMsg"] = showCustomMsg ? 1 : 0;
				jObject["showAudioMsg"] = showAudioMsg ? 1 : 0;
				jObject["limitType"] = limitType;
				jObject["imageListAudio"] = imageListAudio;
				((JSObject)callback).ExecuteFunction(jObject);
			}
		}
	}
}

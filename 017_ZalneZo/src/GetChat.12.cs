/*
 * Handles two calls from the embedded Chromium page. One opens a URL-decoded argument through
 * PublicClass.OpenBrowser on a background task. The other parses a two-element JSON array, builds
 * POST fields, polls PublicData for process data, posts to the chat endpoint and may update
 * visitor archives, depending on a response header. It always ends by running two scripts in the
 * "globalFrame" frame.
 */
using HistoryRecord.Common.Http;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using ZalneZo.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Web;

namespace ZalneZo
{
	public partial class GetChat : JSObject
	{
		private async void openBrowser(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// With no argument or a null string value, nothing is opened.
			if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
			{
				return;
			}
			string para = e.Arguments[0].StringValue.ToString();
			await Task.Factory.StartNew(new Action(() =>
			{
				PublicClass.OpenBrowser(HttpUtility.UrlDecode(para));
			}));
		}

		private async void YouXinChatRecord_checked(object para)
		{
			string reason = string.Empty;
			bool result = false;
			StreamReader stb_responseHtml = null;
			//预处理
			string ctime = "";
			string scolor = "";
			string j1 = "";
			string cid = "";
			SetCustomerColor_json_input jsondata_input;

			// Element 0 holds the colour JSON and element 1 holds the visitor-archive JSON. Both
			// are deserialized below.
			JArray jsondata_array = JArray.Parse(para.ToString());
			if (jsondata_array != null && jsondata_array.Count > 0 && !string.IsNullOrEmpty(jsondata_array.ToString()))
			{
				scolor = jsondata_array[0].ToString();
				j1 = jsondata_array[1].ToString();
			}
			UpdateVisitorArchives_json_input jsondata_inp1 = JsonConvert.DeserializeObject<UpdateVisitorArchives_json_input>(j1);
			jsondata_input = JsonConvert.DeserializeObject<SetCustomerColor_json_input>(scolor);
			ctime = PublicClass.Check_DateTime(jsondata_input.vtime).Ticks.ToString();
			cid = (string)jsondata_input.cid;

			try
			{
				wwHttp http = new wwHttp();
				http.PostMode = 1;
				http.KeepAlive = true;
				http.AddPostKey("SiteId", PublicClass.GetShortSiteid);
				http.AddPostKey("usrid", PublicData.Instance.InitData.Userid);
				// An empty colour kind and the history-unread colour kind are both sent as an
				// empty string.
				http.AddPostKey("colorkind", string.IsNullOrEmpty(jsondata_input.color_kind)
					? ""
					: (jsondata_input.color_kind.Equals("历史未读色") ? "" : jsondata_input.color_kind));
				http.AddPostKey("guestid", string.IsNullOrEmpty(jsondata_input.color_name) ? "" : jsondata_input.color_name);
				http.AddPostKey("fromuser", cid);
				http.AddPostKey("vtime", ctime);
				http.AddPostKey("provini", PublicData.Instance.sn);
				PublicClass.NotificationEllaTec("getchatrecord", cid);

				string responseHtml = null;
				// The counter only advances after a null result. That gives at most six polls with
				// an 800 ms wait after each, about 4.8 s, before an empty value is posted.
				for (int i = 0; i <= 5 && string.IsNullOrEmpty(responseHtml);)
				{
					responseHtml = PublicData.Instance.GetProcessData<String>();
					if (responseHtml == null)
					{
						await Task.Factory.StartNew(() =>
						{
							System.Threading.Thread.Sleep(800);
						}
						);
						i++;
					}
				}

				http.AddPostKey("ximagto9", responseHtml == null ? "" : responseHtml);
				stb_responseHtml = await Task.Run(() => http.GetUrlStream(PublicData.Instance.serverurl + "/chat/get.php?jsoncallback=?&" +
					PublicClass.CdnQurey()
					));

				// Result becomes true only when this header matches and the archive update
				// succeeds. Any other header or any exception leaves it false.
				string reqold = http.Headers["ojsondata"];
				if (reqold != null && string.Equals(reqold, "noeneitem"))
				{
					result = await this.HttpUpdateVisitorArchives(jsondata_inp1);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				int step_int = 1;
				// Failure reports step 2 and success reports step 1.
				if (result == false)
				{
					reason = "获取新聊天记录错误";
					step_int = 2;
				}
				else
				{
					reason = "获取新聊天记录成功";
				}
				// SetHistoryWindowstep runs before GetHistoryTime receives the reason and step.
				this.pForm.Chromium.Browser.GetFrame("globalFrame").ExecuteJavaScript("SetHistoryWindowstep()");
				this.pForm.Chromium.Browser.GetFrame("globalFrame").ExecuteJavaScript(string.Concat(
					new string[] { "CustomerSessions.GetHistoryTime('", reason, "',", step_int.ToString(), ");" }));
			}

		}
	}
}

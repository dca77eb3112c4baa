/*
 * Handles a chat-log request coming from the embedded browser page. It shows the chat for one
 * conversation plus visitor details in the "CenterBannerFormPage" frame. The JSON argument is
 * parsed, and chat rows are fetched through GetChatData on a thread-pool task and turned into
 * HTML. The code then polls the shared PublicData object for detail data and sends one serialized
 * RightHtmlData object back to the frame as script. Localized script templates are looked up by
 * key through LanguageHelper, and a closing script runs whether or not the work succeeded.
 */
using Chromium;
using Chromium.Event;
using ZalneZo.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Management.Instrumentation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// Runs GetChatData for cid on a thread-pool task so the caller's thread is not blocked,
        /// then awaits it and drops the returned list.
        /// </summary>
        private async void ShowChatLog(string strStartTime, string strEndTime, string cid, string keyword, string ismobile, string nowcusname, string cusmsgcount, string cusmsgcountmax, string vismsgcount, string vismsgcountmax, string isstydy, string producttype)
        {
            var allCther = Task.Factory.StartNew(() => { this.GetChatData(cid); });
            await allCther;
        }

        /// <summary>
        /// 页面传过来的数据
        /// </summary>
        /// <param name="para"></param>
        private async void HtmlaskChatLog(object para)
        {
            JArray jArray;
            string ch = "";
            string vi = "";
            string cid = "";
            string info = "";

            string start;
            string end;

            // The parse sits outside the try block, so malformed input throws here without
            // reaching the catch or finally scripts.
            jArray = (JArray)JArray.Parse(para.ToString());

            try
            {
                // Sends a localized script to the frame before any data work begins.
                this.pForm.Chromium.Browser.GetFrame("CenterBannerFormPage").ExecuteJavaScript(LanguageHelper.getinsManager().getValue("514"));
                if (jArray != null && jArray.Count > 0)
                {
                    // Indexes 1 to 4 are read only when the first element is non-empty; an array
                    // shorter than five then throws and lands in the catch. If this branch is
                    // skipped, cid and info stay empty and GetChatData receives "".
                    if (!string.IsNullOrEmpty(jArray[0].ToString()))
                    {
                        start = jArray[0].ToString();   // StartHour
                        end = jArray[1].ToString();    // EndHour
                        ch = (string)jArray[2].ToString().Trim();   //客户账号
                        cid = (string)jArray[3].ToString().Trim();
                        info = (string)jArray[4].ToString().Trim(); // 用户备注
                        start = null;
                        end = null;
                    }
                }

                List<ModMakeChatHtml> chatForList;

                chatForList = await Task.Factory.StartNew(() => { return this.GetChatData(cid); });
                // Builds the chat pane HTML from the rows, with the note text from element 4
                // passed alongside.
                string chatRightData = MakeRightHtml.MakeChatHtml(chatForList,info);

                RightHtmlData rightHtmlData = new RightHtmlData();
                rightHtmlData.chat = chatRightData;

                DetailedInformationDataListForHtml detailedInformationDataListForHtml = null;
                PublicClass.NotificationEllaTec("cid",cid);
                int cnb = 0;
                // Polls the global PublicData for the detail object. cnb runs from 0 to 5, giving
                // at most six reads. A 500 ms sleep follows every null read, including the last,
                // so the worst case waits about 3 seconds before the fallback branch.
                while (cnb <= 5 && detailedInformationDataListForHtml == null)
                {
                    detailedInformationDataListForHtml = ((PublicData)PublicData.GetGlobal()).GetProcessData<DetailedInformationDataListForHtml>();

                    if (detailedInformationDataListForHtml == null)
                    {
                        // The sleep runs on a thread-pool task and is awaited, so the calling
                        // thread is free during the wait.
                        await Task.Factory.StartNew(() => { Thread.Sleep(500); });
                    }
                    cnb++;
                }

                if (detailedInformationDataListForHtml != null)
                {
                    // Each field falls back to an empty string when its source is null, so the
                    // serialized object never carries null text for these panes.
                    rightHtmlData.info = detailedInformationDataListForHtml.VisitorInfo != null ? (detailedInformationDataListForHtml.VisitorInfo.andRecord != null ? detailedInformationDataListForHtml.VisitorInfo.andRecord.Trim() : string.Empty) : string.Empty;
                    rightHtmlData.user = detailedInformationDataListForHtml.VisitorInfoList != null ? MakeRightHtml.MakeInforHtml(detailedInformationDataListForHtml.VisitorInfoList) : string.Empty;
                    rightHtmlData.trail = detailedInformationDataListForHtml.trackDataList != null ? MakeRightHtml.MakeTrailHtml(detailedInformationDataListForHtml.trackDataList) : string.Empty;
                    if (detailedInformationDataListForHtml.VisitorInfoList != null && detailedInformationDataListForHtml.VisitorInfoList.Count > 0)
                    {   
                        // Only the first visitor entry's interaction record is used as the
                        // history.
                        rightHtmlData.historyMsg = detailedInformationDataListForHtml.VisitorInfoList[0].interactionRecord != null ? detailedInformationDataListForHtml.VisitorInfoList[0].interactionRecord : "";
                    }
                }
                else
                {
                    // With no detail data, info, user and trail all get the same localized message
                    // built from template 507, the application name and text 508.
                    rightHtmlData.info = String.Format(LanguageHelper.getinsManager().getValue("507"), ((PublicData)PublicData.GetGlobal()).APPName, LanguageHelper.getinsManager().getValue("508"));
                    rightHtmlData.user = String.Format(LanguageHelper.getinsManager().getValue("507"), ((PublicData)PublicData.GetGlobal()).APPName, LanguageHelper.getinsManager().getValue("508"));
                    rightHtmlData.trail = String.Format(LanguageHelper.getinsManager().getValue("507"), ((PublicData)PublicData.GetGlobal()).APPName, LanguageHelper.getinsManager().getValue("508"));
                    rightHtmlData.historyMsg = "";
                }

                // Serializes the whole RightHtmlData to JSON and wraps it in template 515 with
                // text 516, then runs the result in the frame.
                this.pForm.Chromium.Browser.GetFrame("CenterBannerFormPage").ExecuteJavaScript(String.Format(LanguageHelper.getinsManager().getValue("515"), Newtonsoft.Json.JsonConvert.SerializeObject(rightHtmlData), LanguageHelper.getinsManager().getValue("516")));

                chatForList = null;
                rightHtmlData = null;
                detailedInformationDataListForHtml = null;
            }
            catch (Exception ex)
            {
                MyDebug.debug(LanguageHelper.getinsManager().getValue("517"), ex);
                // Uses the same 515 template, but the payload is a serialized localized string
                // (518), not a RightHtmlData object.
                this.pForm.Chromium.Browser.GetFrame("CenterBannerFormPage").ExecuteJavaScript(String.Format(LanguageHelper.getinsManager().getValue("515"), Newtonsoft.Json.JsonConvert.SerializeObject(LanguageHelper.getinsManager().getValue("518")), LanguageHelper.getinsManager().getValue("516")));
            }
            finally
            {
                // Runs after both the success and the error path, so script 519 reaches the frame
                // once per call that gets past the parse.
                this.pForm.Chromium.Browser.GetFrame("CenterBannerFormPage").ExecuteJavaScript(LanguageHelper.getinsManager().getValue("519"));
            }
        }
    }
}

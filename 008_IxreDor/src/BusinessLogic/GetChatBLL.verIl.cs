/*
 * Loads chat, archive, mass-send and page-trail data for a customer, and saves edits to a customer
 * archive, in answer to callbacks from a Chromium-hosted page. Callback arguments pick the ids;
 * loader methods run on worker tasks; the results are serialized to JSON and handed back through
 * ExecuteJavaScript on the frame named by EncodedStrings key 4876. Saving calls
 * ServiceHelper.UpdateArchive first and writes to the local SQLite file through UpdateArchiveDb
 * only when that call reports success. UpdateArchiveDb holds the LockHistoryClass flag for the
 * whole write and passes every value through SqlText before it goes into SQL text.
 */
namespace IxreDor.BusinessLogic
{
    using System;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web;
    using IxreDor.Common;
    using IxreDor.Model.Jsons.AsycArchiveData;
    using IxreDor.Model.Jsons.CustomsMass;
    using IxreDor.Model.Jsons.MakeRightHtml;
    using IxreDor.Model.Jsons.SetParameter;
    using IxreDor.Model.Jsons.UpdateCustomerArchive;
    using Net.HtmlUI;
    using Chromium.Remote.Event;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public partial class GetChatBLL : JSObject
    {
        /// <summary>
        /// Builds the page's right-hand data for one visitor: chat list by sid, archive and
        /// mass-send details by cid, and a trail array pairing each visited page with a chat time.
        /// Results go out as four script calls, the mass-send one sent on its own inside a try so
        /// that its failure does not stop the other three.
        /// </summary>
        private async void backCallEvent4(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var sid = string.Empty;
            var cid = string.Empty;
            // Both ids stay empty unless the first argument is non-empty; sid is read from the
            // third argument and cid from the fourth.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                sid = e.Arguments[2].ToString().Trim();
                cid = e.Arguments[3].ToString().Trim();
            }

            // The two loads are awaited one after the other, so the archive load starts only once
            // the chat load has finished.
            var chatList = await Task.Factory.StartNew(() => GetChatData(sid));
            var archive = await Task.Factory.StartNew(() => GetArchiveData(cid));

            // Starts at the value for key 62882 and keeps it when there are no trail rows or when
            // the file at isReadSwtTrackPath exists, in which case trackArray goes out empty.
            var trackState = EncodedStrings.Get(62882);
            var trackArray = new JArray();
            if (!File.Exists(PublicClass.isReadSwtTrackPath))
            {
                // Trail rows are read only when both column checks pass; the second check runs
                // only after the first succeeds, so hasTalkColumn stays false otherwise.
                var hasTrailColumns = UpdateLocalTempDBStructure.GetSwtDataColumn(new string[] { EncodedStrings.Get(26956) }, new string[] { EncodedStrings.Get(17734), EncodedStrings.Get(62910), EncodedStrings.Get(62910) });
                var hasTalkColumn = false;
                if (hasTrailColumns)
                {
                    hasTalkColumn = UpdateLocalTempDBStructure.GetSwtDataColumn(new string[] { EncodedStrings.Get(26980) }, new string[] { EncodedStrings.Get(62930) });
                }
                if (hasTrailColumns & hasTalkColumn)
                {
                    try
                    {
                        // If an exception is thrown partway through the rows, trackArray keeps the
                        // items already added and the rest of the method still runs.
                        DataTable trails = GetSwtTrailsData(cid);
                        if (trails.Rows.Count > 0 && trails != null)
                        {
                            DataTable talks = GetTalkData(cid);
                            var index = 0;
                            foreach (DataRow row in trails.Rows)
                            {
                                // Equals the foreach row, because index rises by one on every
                                // pass; it is kept so the next row can be reached by index + 1.
                                DataRow current = trails.Rows[index];
                                // The decoded url decides the shape of the item: the value for key
                                // 62942 marks a row with no real page and skips all path parsing.
                                var url = HttpUtility.UrlDecode(Convert.ToString(row[EncodedStrings.Get(16892)]));
                                var item = new JObject();
                                var referer = "";
                                var refererPath = "";
                                var pageUrl = "";
                                var refererUrl = "";
                                var pagePath = "";
                                if (url != EncodedStrings.Get(62942))
                                {
                                    // Drops a fixed prefix: 8 characters when the url starts with
                                    // the string for key 62958, otherwise 7, so a url of 20
                                    // characters leaves 12 or 13.
                                    if (url.IndexOf(EncodedStrings.Get(62958)) == 0)
                                    {
                                        pageUrl = url.Substring(8, url.Length - 8);
                                    }
                                    else
                                    {
                                        pageUrl = url.Substring(7, url.Length - 7);
                                    }
                                    var pageRest = pageUrl;
                                    referer = HttpUtility.UrlDecode(Convert.ToString(row[EncodedStrings.Get(26994)]));
                                    var refererRest = "";
                                    // With a referer, the tail of the referer from the first
                                    // key-22866 marker is kept; without one, the page url is cut
                                    // the same way instead.
                                    if (referer.Length > 0)
                                    {
                                        if (referer.IndexOf(EncodedStrings.Get(62958)) == 0)
                                        {
                                            refererUrl = referer.Substring(8, referer.Length - 8);
                                        }
                                        else
                                        {
                                            refererUrl = referer.Substring(7, referer.Length - 7);
                                        }
                                        refererRest = refererUrl.Substring(refererUrl.IndexOf(EncodedStrings.Get(22866)), refererUrl.Length - refererUrl.IndexOf(EncodedStrings.Get(22866)));
                                    }
                                    else
                                    {
                                        pageRest = pageUrl.Substring(pageUrl.IndexOf(EncodedStrings.Get(22866)), pageUrl.Length - pageUrl.IndexOf(EncodedStrings.Get(22866)));
                                    }

                                    // The path runs from the first key-22866 marker up to the
                                    // key-62972 marker when there is one, otherwise to the end of
                                    // the string.
                                    if (pageRest.IndexOf(EncodedStrings.Get(62972)) >= 0)
                                    {
                                        pagePath = pageRest.Substring(pageRest.IndexOf(EncodedStrings.Get(22866)), pageRest.IndexOf(EncodedStrings.Get(62972)));
                                    }
                                    else
                                    {
                                        pagePath = pageRest.Substring(pageRest.IndexOf(EncodedStrings.Get(22866)), pageRest.Length - pageRest.IndexOf(EncodedStrings.Get(22866)));
                                    }

                                    if (refererRest.IndexOf(EncodedStrings.Get(62972)) >= 0)
                                    {
                                        refererPath = refererRest.Substring(refererRest.IndexOf(EncodedStrings.Get(22866)), refererRest.IndexOf(EncodedStrings.Get(62972)));
                                    }
                                    else if (refererRest != "")
                                    {
                                        refererPath = refererRest.Substring(refererRest.IndexOf(EncodedStrings.Get(22866)), refererRest.Length - refererRest.IndexOf(EncodedStrings.Get(22866)));
                                    }

                                    // A path that is only the bare key-22866 marker is replaced by
                                    // the whole referer url, minus everything from the key-62972
                                    // marker on when that marker is present.
                                    if (refererPath == EncodedStrings.Get(22866))
                                    {
                                        refererPath = refererUrl;
                                        if (refererUrl.IndexOf(EncodedStrings.Get(62972)) >= 0)
                                        {
                                            var query = refererUrl.Substring(refererUrl.IndexOf(EncodedStrings.Get(62972)), refererUrl.Length - refererUrl.IndexOf(EncodedStrings.Get(62972)));
                                            refererPath = refererUrl.Replace(query, "");
                                        }
                                    }
                                }
                                else
                                {
                                    referer = EncodedStrings.Get(62942);
                                    refererPath = EncodedStrings.Get(62942);
                                }

                                // The first field takes the parsed referer path, or an empty
                                // string when there is no referer.
                                item.Add(EncodedStrings.Get(16892), referer.Length == 0 ? "" : refererPath);
                                if (url != EncodedStrings.Get(62942))
                                {
                                    // With a referer, the second field is the page url from the
                                    // key-22866 marker up to the key-62972 marker; without one it
                                    // reuses pagePath.
                                    item.Add(EncodedStrings.Get(26994), referer.Length > 0 ? pageUrl.Substring(pageUrl.IndexOf(EncodedStrings.Get(22866)), pageUrl.IndexOf(EncodedStrings.Get(62972)) - pageUrl.IndexOf(EncodedStrings.Get(22866))) : pagePath);
                                }
                                else
                                {
                                    item.Add(EncodedStrings.Get(26994), "");
                                }
                                item.Add(EncodedStrings.Get(62978), referer);
                                item.Add(EncodedStrings.Get(62994), url);

                                var searchInfo = "";
                                var keyword = Convert.ToString(row[EncodedStrings.Get(27008)]);
                                // The keyword column gives one of three outcomes: the fixed text
                                // for key 63054-free matches of key 63014, empty text for an empty
                                // keyword, or a sentence built from the search engine named by
                                // SystemSearchKey for the referer and the keyword, with key 63054
                                // swapped for key 63082 first.
                                if (keyword.Equals(EncodedStrings.Get(63014)))
                                {
                                    searchInfo = EncodedStrings.Get(63038);
                                }
                                else if (keyword.Length > 0)
                                {
                                    if (keyword.Equals(EncodedStrings.Get(63054)))
                                    {
                                        keyword = EncodedStrings.Get(63082);
                                    }
                                    searchInfo = EncodedStrings.Get(63092) + SystemSearchKey.GetSearchEngine(referer) + EncodedStrings.Get(63098) + keyword + EncodedStrings.Get(63116);
                                }
                                item.Add(EncodedStrings.Get(27008), searchInfo);
                                // The trail time is reparsed and formatted with the pattern from
                                // key 5896, the same pattern used for talkTime.
                                item.Add(EncodedStrings.Get(27030), DateTime.Parse(Convert.ToString(row[EncodedStrings.Get(27030)])).ToString(EncodedStrings.Get(5896)));

                                var talkTime = "";
                                // Picks the first talk whose time lies strictly between this row's
                                // time and the next row's. Example: trails at 10:00, 10:05, 10:10
                                // and a talk at 10:03 give row 0 the time 10:03; the last row
                                // never gets one, because no next row exists.
                                foreach (DataRow talk in talks.Rows)
                                {
                                    if (index + 1 == trails.Rows.Count)
                                    {
                                        break;
                                    }
                                    DataRow next = trails.Rows[index + 1];
                                    if (DateTime.Parse(current[EncodedStrings.Get(27030)].ToString()) < DateTime.Parse(talk[EncodedStrings.Get(29614)].ToString())
                                        && DateTime.Parse(next[EncodedStrings.Get(27030)].ToString()) > DateTime.Parse(talk[EncodedStrings.Get(29614)].ToString()))
                                    {
                                        talkTime = DateTime.Parse(talk[EncodedStrings.Get(29614)].ToString()).ToString(EncodedStrings.Get(5896));
                                        break;
                                    }
                                }
                                item.Add(EncodedStrings.Get(29614), talkTime);
                                trackArray.Add(item);
                                // Any row added clears the state, so the page receives an empty
                                // state whenever the array holds at least one item.
                                trackState = "";
                                index++;
                            }
                        }
                        else
                        {
                            trackState = EncodedStrings.Get(62882);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors here are only logged; trackState keeps whatever it held when the
                        // exception was thrown.
                        ErrorLog.AddDebug(EncodedStrings.Get(44336), ex);
                    }
                }
                else
                {
                    trackState = EncodedStrings.Get(63122);
                }
            }

            var canPush = false;
            // Push is allowed only for an archive with a cid, a device brand matching key 7170 or
            // 7186 after lower-casing, and a pushid that matches none of keys 63150, 63162 and
            // 63196.
            if (archive.cid != null)
            {
                if (archive.devbrand.ToLower().Equals(EncodedStrings.Get(7170)) || archive.devbrand.ToLower().Equals(EncodedStrings.Get(7186)))
                {
                    if (!archive.pushid.Equals(EncodedStrings.Get(63150)) && !archive.pushid.Equals(EncodedStrings.Get(63162)) && !archive.pushid.Equals(EncodedStrings.Get(63196)))
                    {
                        canPush = true;
                    }
                }
            }

            try
            {
                var massDetails = SearchCustomsMassDetail(cid);
                // Each script is built as a prefix key, a JSON argument, the key-5804 separator, a
                // second value and the key-5796 suffix; here the second value is trackState.
                pForm.Chromium.Browser.GetFrame(EncodedStrings.Get(4876)).ExecuteJavaScript(EncodedStrings.Get(44710) + JsonConvert.SerializeObject(massDetails) + EncodedStrings.Get(5804) + trackState + EncodedStrings.Get(5796));
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug(EncodedStrings.Get(44336), ex);
            }

            // These three calls sit outside any try, so an exception in one of them skips the ones
            // after it.
            pForm.Chromium.Browser.GetFrame(EncodedStrings.Get(4876)).ExecuteJavaScript(EncodedStrings.Get(63226) + JsonConvert.SerializeObject(archive) + EncodedStrings.Get(5804) + canPush.ToString() + EncodedStrings.Get(5796));
            var chatHtml = MakeRightHtml.MakeChatHtml(chatList);
            pForm.Chromium.Browser.GetFrame(EncodedStrings.Get(4876)).ExecuteJavaScript(EncodedStrings.Get(63270) + JsonConvert.SerializeObject(chatHtml) + EncodedStrings.Get(4974));
            // trackArray is sent as its JSON text together with trackState, so the page can tell
            // an empty array from a missing one through the state.
            pForm.Chromium.Browser.GetFrame(EncodedStrings.Get(4876)).ExecuteJavaScript(EncodedStrings.Get(63304) + trackArray?.ToString() + EncodedStrings.Get(5804) + trackState + EncodedStrings.Get(5796));
        }

        /// <summary>
        /// Saves an edited archive: the first argument is cid and the second the archive model as
        /// JSON, whose siteid is overwritten with the current WebSiteID. Without arguments, a blank
        /// model is sent with siteid unset.
        /// </summary>
        private async void backCallEvent5(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var rtnstr = string.Empty;
            var cid = string.Empty;
            var archiveData = new UpdateCustomerArchiveModel();
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                cid = e.Arguments[0].ToString();
                archiveData = JsonConvert.DeserializeObject<UpdateCustomerArchiveModel>(e.Arguments[1].ToString());
                archiveData.siteid = IxreDor.Common.PublicData.Instance.InitData.WebSiteID;
            }

            try
            {
                SetParaResultModel paraResult;
                paraResult = IxreDor.Common.ServiceHelper.UpdateArchive(archiveData);
                int rusults = 0;
                // The local database is updated only after the remote update reports success;
                // otherwise the count stays 0 and the result takes the key-5286 value.
                if (paraResult.success)
                {
                    int count;
                    count = await UpdateArchiveDb(archiveData);
                    rusults = count;
                }
                if (rusults > 0)
                {
                    // The page gets the cid back only when at least one local row changed.
                    pForm.Chromium.Browser.GetFrame(EncodedStrings.Get(4876)).ExecuteJavaScript(EncodedStrings.Get(5876) + JsonConvert.SerializeObject(cid) + EncodedStrings.Get(4974));
                    rtnstr = EncodedStrings.Get(5274);
                }
                else
                {
                    rtnstr = EncodedStrings.Get(5286);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug(EncodedStrings.Get(63346), ex);
                rtnstr = EncodedStrings.Get(5286);
            }
            finally
            {
                pForm.Chromium.Browser.GetFrame(EncodedStrings.Get(4876)).ExecuteJavaScript(EncodedStrings.Get(63392));
                pForm.Chromium.Browser.GetFrame(EncodedStrings.Get(4876)).ExecuteJavaScript(EncodedStrings.Get(4934) + JsonConvert.SerializeObject(rtnstr) + EncodedStrings.Get(4974));
            }
        }

        /// <summary>
        /// Writes the archive fields to the local SQLite file at ValidDBPath and returns the number
        /// of rows changed, or 0 when the update throws.
        /// </summary>
        internal async Task<int> UpdateArchiveDb(UpdateCustomerArchiveModel archiveData)
        {
            var filepath = PublicClass.ValidDBPath;
            var _arvhiveRecord = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
            var result = await System.Threading.Tasks.Task.Factory.StartNew<int>(() =>
            {
                // The lock flag is entered inside the worker task and released in finally, so it
                // is held for the whole write and freed even when the update throws.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    StringBuilder sb = new StringBuilder();
                    // Each field is appended as a key-string prefix plus its quoted value; the
                    // trailing commas are trimmed before the SET text is passed to Update.
                    sb.Append(EncodedStrings.Get(63424) + SqlText(archiveData.age) + EncodedStrings.Get(63438) + SqlText(archiveData.sex) + EncodedStrings.Get(63456)
                        + SqlText(archiveData.mobile) + EncodedStrings.Get(63480) + SqlText(archiveData.wechatcode) + EncodedStrings.Get(63512) + SqlText(archiveData.qq) + EncodedStrings.Get(63528)
                        + SqlText(archiveData.groupid) + EncodedStrings.Get(63554) + SqlText(archiveData.bisval) + EncodedStrings.Get(63578) + SqlText(archiveData.tagval) + EncodedStrings.Get(63602) + SqlText(archiveData.remark) + EncodedStrings.Get(63626) +
                      SqlText(archiveData.remarkname) + EncodedStrings.Get(32300));
                    // The WHERE text limits the update to rows whose cid matches archiveData.cid.
                    var count_arvhiveRecord = _arvhiveRecord.Update(EncodedStrings.Get(24806), sb.ToString().TrimEnd(','), EncodedStrings.Get(63658) + SqlText(archiveData.cid) + EncodedStrings.Get(9834), EncodedStrings.Get(19592) + filepath);
                    return count_arvhiveRecord;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug(EncodedStrings.Get(63674), ex);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });

            return result;
        }

        /// <summary>
        /// Turns any value into text for a single-quoted SQL literal: null becomes an empty string
        /// and each single quote is doubled, so O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}

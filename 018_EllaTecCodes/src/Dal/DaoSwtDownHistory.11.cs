/*
 * Builds the display record for one track-history row and stores each site's most recent
 * history-sync time in the application settings. GetTrackDataForHtml fills a TrackData with an
 * elapsed-time label and two links: the track itself and an optional linked "other" record. What
 * the other link's text says depends on the track's Unity version string and on the caller's
 * purview. SetLastHistorySyncTime keeps a JSON array of one entry per site and saves the settings
 * after each change. Both methods log any exception and return normally instead of throwing.
 */
using System;

using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq ;

using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {


        #region 返回数据结构里的 表格数据 历史数据item
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TrackData GetTrackDataForHtml(TrackInfo track, DateTime thetime, DateTime thetime0, ModSwtPoolSyncItem swtItem)
        {
            // Both link objects are created before any check, so callers get non-null links even
            // on early return or after a logged exception.
            TrackData th = new TrackData();
            th.linkType = new LinkType();
            th.offLinkType = new LinkType();

            try
            {
                // With no ID the caller receives a record with blank links and no time labels.
                if(string.IsNullOrEmpty(track.ID))
                    return th;

                if(thetime0 != DateTime.MinValue)
                {
                    // Elapsed label uses whole floored minutes plus the seconds component. For
                    // example, 90.5 seconds gives minutes 1 and seconds 30, which is "1分30秒"
                    // followed by the time.
                    var ts = thetime - thetime0;//多少秒
                    var minutes = Math.Floor(ts.TotalMinutes);
                    var seconds = ts.Seconds;
                    // A zero-length span is shown as 1 second rather than 0分0秒.
                    if(minutes + seconds == 0)
                        seconds = 1;

                    th.labelTime1 = string.Format("{0}分{1}秒", minutes, seconds) + " " + thetime.ToString("HH:mm") + " ";
                }
                else
                {
                    th.labelTime2 = thetime.ToString("HH:mm") + " ";
                }

                var locoTrajVersion = (track.Unity ?? "").ToString();

                // Admins always pass; other users pass only when IsOperator returns false for the
                // given purview.
                var isShowCarTypes = swtItem.IsAdmin || !swtItem.IsOperator(EnumOperatorPurview.k27);
                var isShowLocoNo = swtItem.IsAdmin || !swtItem.IsOperator(EnumOperatorPurview.k50);

                if(!string.IsNullOrEmpty(track.OtherID))
                {
                    var OffID = track.OtherID.ToString();

                    // Exact version "001": the text depends on whether GetLocoTrajEnd returns
                    // anything for the other ID.
                    if(locoTrajVersion == "001")
                    {
                        if(isShowCarTypes)
                        {
                            var headName = GetLocoTrajTitle(OffID);
                            var endName = GetLocoTrajEnd(OffID);

                            if(string.IsNullOrEmpty(endName))
                                th.offLinkType.Text = "下";
                            else
                                th.offLinkType.Text = "下：" + "待解体";

                            th.offLinkType.Id = OffID;
                            th.offLinkType.Key = OffID;
                            // A non-empty OtherName wins over the looked-up head title.
                            th.offLinkType.Title = string.IsNullOrEmpty(track.OtherName) ? headName : track.OtherName.ToString();
                        }
                    }
                    else if(!string.IsNullOrEmpty(locoTrajVersion) && locoTrajVersion.StartsWith("001"))
                    {
                        if(isShowCarTypes)
                        {
                            if(locoTrajVersion == "000" || locoTrajVersion == CV.DefaultShapeVer || locoTrajVersion == "002")
                            {
                                // A non-empty skin name replaces the version string used in the
                                // link text.
                                var skinName = GetTrackSkinName(OffID);
                                if(!string.IsNullOrEmpty(skinName))
                                    locoTrajVersion = skinName;
                            }

                            if(string.Compare(locoTrajVersion, "002") == 0)
                                locoTrajVersion = "待解体";

                            // Without the k50 permission the version is hidden and only "上" is
                            // shown.
                            if(isShowLocoNo)
                                th.offLinkType.Text = "下：" + locoTrajVersion;
                            else
                                th.offLinkType.Text = "上";

                            th.offLinkType.Id = OffID;
                            th.offLinkType.Key = OffID;
                            th.offLinkType.Title = string.IsNullOrEmpty(track.OtherName) ? GetLocoTrajTitle(OffID) : track.OtherName;
                        }
                        else
                        {
                            th.offLinkType.Text = "";
                            th.offLinkType.Id = OffID;
                            th.offLinkType.Key = OffID;
                            th.offLinkType.Title = string.IsNullOrEmpty(track.OtherName) ? GetTrackTitle(OffID) : track.OtherName;
                        }
                    }
                    else
                    {
                        th.offLinkType.Text = "";
                        th.offLinkType.Id = OffID;
                        th.offLinkType.Key = OffID;
                        th.offLinkType.Title = string.IsNullOrEmpty(track.OtherName) ? GetTrackTitle(OffID) : track.OtherName;
                    }
                }

                // The main link is always built from the track's own ID and name, whatever branch
                // ran above.
                th.linkType.Text = "";
                th.linkType.Id = track.ID;
                th.linkType.Key = track.ID;
                th.linkType.Title = string.IsNullOrEmpty(track.Name) ? GetTrackTitle(track.ID) : track.Name;

                // UpdateTime is formatted to minute precision, as "yyyy-MM-dd HH:mm".
                th.labelTime1 = track.UpdateTime.ToString("yyyy-MM-dd HH:mm");
            }
            catch(Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "方法DaoSwtDownHistory.GetTrackDataForHtml");
            }

            return th;
        }


        #endregion






        #region 记录历史同步时间
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLastHistorySyncTime(string siteid)
        {
            try
            {
                JObject jobj = new JObject();
                jobj.Add("SiteId", siteid);
                // The local time is stored with the current culture's default DateTime format.
                jobj.Add("LastHistorySyncTime", DateTime.Now.ToString());

                JArray ja = new JArray();
                if (!string.IsNullOrEmpty(AsApplication.SystemSettingInfo.HistorySyncInfo))
                {
                    ja = BelnoRix.ToJArray(AsApplication.SystemSettingInfo.HistorySyncInfo, true);
                    for (int i = 0; i < ja.Count; i++)
                    {
                        // An entry with no SiteId makes this throw; the exception is logged and
                        // the settings stay unsaved.
                        var isexist = ja[i]["SiteId"].ToString() == siteid;
                        if (isexist)
                        {
                            // Only the first matching entry is removed, and the new entry is
                            // appended at the end. Repeat calls therefore move the site to the end
                            // of the array.
                            ja.RemoveAt(i);
                            break;
                        }
                    }
                }

                ja.Add(jobj);
                // The compact JSON is written back and then saved under the Others config node.
                AsApplication.SystemSettingInfo.HistorySyncInfo = ja.ToString(Formatting.None);
                AsApplication.SaveAppConfig(EnumAppConfigNodeType.Others);
            }
            catch(Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "EllaTec.Codes.Dal.DaoSwtDownHistory.SetLastHistorySyncTime");
            }
        }
        #endregion



    }




}

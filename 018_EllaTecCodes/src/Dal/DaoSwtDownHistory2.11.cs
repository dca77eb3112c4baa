/*
 * Builds HTML table cells for one tracked item in a download-history view, and records the latest
 * history sync time for each site in the application's settings JSON. GetTrackDataForHtml returns
 * a TrackData with three entries in order: the time cell, then a bag-number or code cell, then one
 * string holding every remaining cell. SetLastHistorySyncTime adds or replaces a SiteId/DateTime
 * object in the JSON array kept in Pool.AsApplication.SystemSettingInfo, then calls the config
 * update for the Others section. Both methods log exceptions rather than throw them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public static Model.Mod.TrackData GetTrackDataForHtml(Model.Mod.TrackInfo track, DateTime thetime, DateTime thetime0, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            Model.Mod.TrackData res = null;
            try
            {
                // If a later step throws, the partly filled TrackData is still returned; it is
                // null only if construction itself fails.
                res = new Model.Mod.TrackData();
                res.Add($"<td style=\"width:150px;padding-left: 3px;\">{thetime}</td>");
                var html = new StringBuilder();
                // The item counts as a small bag when Code or LinkedList starts with "x" in either
                // case. For example, Code "X123" sets the flag even when LinkedList is empty.
                // Blank values are checked first so ToLower is never called on null.
                bool issmallbag = false;
                if (!BootstrapControlKit.IsStringNullOrWhiteSpace(track.Code))
                {
                    if (track.Code.ToLower().StartsWith("x"))
                    {
                        issmallbag = true;
                    }
                }
                if (!BootstrapControlKit.IsStringNullOrWhiteSpace(track.LinkedList))
                {
                    if (track.LinkedList.ToLower().StartsWith("x"))
                    {
                        issmallbag = true;
                    }
                }
                // Small bags show LinkedList here. Other items show Code when IsBag is set and
                // LinkToString otherwise.
                if (issmallbag)//小件的處理
                {
                    html.Append($"<td style=\"width:150px;padding-left: 3px;\">{track.LinkedList}</td>");
                }
                else
                {
                    html.Append($"<td style=\"width:150px;padding-left: 3px;\">{(track.IsBag ? track.Code : track.LinkToString)}</td>");
                }
                html.Append($"<td style=\"width:100px;padding-left: 3px;\">{track.TrackType.GetDescription()}</td>");
                // A failed Operator lookup is swallowed, so the row keeps an empty operator cell
                // instead of stopping.
                var e = string.Empty;
                try
                {
                    e = track.Operator.GetName();
                }
                catch { e = ""; }

                html.Append($"<td style=\"width:200px;padding-left: 3px;\">{e}</td>");
                html.Append($"<td style=\"width:80px;padding-left: 3px;\">{track.LoadId}</td>");
                html.Append($"<td style=\"width:80px;padding-left: 3px;\">{track.LineCode}</td>");
                html.Append($"<td style=\"width:80px;padding-left: 3px;\">{track.PostCode}</td>");

                // This cell goes straight into res, so it comes before the html string even though
                // html is built first. Small bags show their code or LinkToString here; other
                // items show BagNo.
                if (issmallbag)
                {
                    res.Add($"<td style=\"padding-left: 3px;width:375px;\">{(track.IsBag ? track.Code : track.LinkToString)}</td>");
                }
                else
                    res.Add($"<td style=\"width:150px;padding-left: 3px;\">{track.BagNo}</td>");//袋编号

                var u = string.Empty;
                // Size may be null, which leaves the cell empty.
                if (track.Size != null)
                    u = track.Size.GetName();
                html.Append($"<td style=\"width:100px;padding-left: 3px;\">{u}</td>");

                html.Append($"<td style=\"width:80px;padding-left: 3px;\">{track.DestinationCode}</td>");
                html.Append($"<td style=\"width:120px;padding-left: 3px;\">{track.SupOutScanGroupCode}</td>");

                html.Append($"<td style=\"width:150px;padding-left: 3px;\">{track.SupOutScanCreateTime}</td>");
                // These name lookups are not wrapped like Operator, so an exception here goes to
                // the outer catch and the html entry is never added.
                html.Append($"<td style=\"width:80px;padding-left: 3px;\">{track.SupOutScanOperator.GetName()}</td>");
                html.Append($"<td style=\"width:120px;padding-left: 3px;\">{track.PartitionInGroupCode}</td>");

                html.Append($"<td style=\"width:150px;padding-left: 3px;\">{track.PartitionInGroupCreateTime}</td>");



                html.Append($"<td style=\"width:80px;padding-left: 3px;\">{track.PartitionInGroupOperator.GetName()}</td>");
                html.Append($"<td style=\"width:120px;padding-left: 3px;\">{track.PartitionOutGroupCode}</td>");
                html.Append($"<td style=\"width:150px;padding-left: 3px;\">{track.PartitionOutGroupCreateTime}</td>");
                html.Append($"<td style=\"width:80px;padding-left: 3px;\">{track.PartitionOutGroupOperator.GetName()}</td>");

                // All accumulated cells become a single entry, the last one in res.
                res.Add(html.ToString());
            }
            catch (Exception e)
            {
                Common.ErrorLog.AddErrorLog(e, "DaoSwtDownHistory2:GetTrackDataForHtml");
            }
            return res;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLastHistorySyncTime(string siteid)
        {
            try
            {
                var nSvNode = new Newtonsoft.Json.Linq.JObject();
                nSvNode.Add("SiteId", siteid.ToJToken());
                // The time is stored as DateTime.Now.ToString(), so its text format follows the
                // current culture.
                nSvNode.Add("DateTime", DateTime.Now.ToString().ToJToken());
                var nSvNodes = new JArray();

                if (!string.IsNullOrWhiteSpace(Pool.AsApplication.SystemSettingInfo))
                {

                    nSvNodes = BelnoRix.ToJArray(Pool.AsApplication.SystemSettingInfo, true);
                }
                // The loop leaves nSvNodesCount at the first entry whose SiteId equals siteid,
                // compared case-sensitively. With entries for sites "A" and "B", siteid "B"
                // replaces index 1, while siteid "C" leaves the flag false and is appended as a
                // third entry.
                Boolean isHaveOldEvent = false; int nSvNodesCount = 0;
                if (nSvNodes != null)
                {
                    nSvNodesCount = 0;
                    while (nSvNodesCount < nSvNodes.Count())
                    {
                        isHaveOldEvent = nSvNodes[nSvNodesCount]["SiteId"].ToString().Equals(siteid);
                        if (isHaveOldEvent)
                        {
                            break;
                        }
                        nSvNodesCount++;
                    }
                }
                else
                {
                    // A null parse result becomes an empty array so the new entry can still be
                    // appended.
                    nSvNodes = new JArray();
                }
                if (isHaveOldEvent) nSvNodes[nSvNodesCount] = nSvNode;
                else nSvNodes.Add(nSvNode);
                // The compact JSON is written back before the Others config section update is
                // called.
                Pool.AsApplication.SystemSettingInfo = nSvNodes.ToString(Newtonsoft.Json.Formatting.None);
                Codes.Config.AppConfig.UpdateSystemConfig(EllaTec.Codes.Model.Enum.EnumAppConfigNodeType.Others);
            }
            catch (Exception e)
            {
                // Errors are only logged. This includes an existing entry with no SiteId, whose
                // null token fails on ToString.
                Common.ErrorLog.AddErrorLog(e, "xsdf2qwe");
            }
        }
    }
}

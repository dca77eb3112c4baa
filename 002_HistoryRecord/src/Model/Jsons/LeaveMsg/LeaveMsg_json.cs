/*
 * Carries leave-message data between the front end and the query code. The output class takes its
 * site id, user id and delete permission from the shared PublicData.Instance.HistoryInitData. The
 * filter class holds search criteria, with non-null string defaults, and turns them into a
 * readable description.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Common;

namespace HistoryRecord.Model.Jsons.LeaveMsg
{
    public class GetAllLeaveMsg_json_output
    {
        public string site_id;
        public string user_id;
        public List<LeaveMsgs> leaveMsgList { get; set; }
        public bool canDelLeaveMsg;
        public bool batchOperation { get; set; }
        public int totalcount { get; set; }
        public int pageCount { get; set; }
        /// <summary>
        /// The constructor reads HistoryInitData when it runs, so that data must be loaded before
        /// this object is created.
        /// </summary>
        public GetAllLeaveMsg_json_output()
        {
            site_id = PublicData.Instance.HistoryInitData.websiteid;
            user_id = PublicData.Instance.HistoryInitData.loginname;
            canDelLeaveMsg = PublicData.Instance.HistoryInitData.canDelLeaveMsg;
        }

    }

    public class LeaveMsgFiltersModel
    {
        public string siteid { get; set; }
        public string userid { get; set; }
        public string shuoming { get; set; }
        public string kind { get; set; }
        public string state { get; set; }
        public string ip { get; set; }
        public string frompage { get; set; }
        public string actnote { get; set; }
        public DateTime? startTime { get; set; }
        public DateTime? endTime { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public LeaveMsgFiltersModel()
        {
            // These fields start as empty strings rather than null, so a filter left unset adds
            // nothing to the description.
            shuoming = "";
            kind = "zennetec.com";
            state = "";
            ip = "";
            frompage = "";
            actnote = "";
        }
        /// <summary>
        /// 建立过滤条件描述
        /// </summary>
        /// <returns></returns>
        public string BuildFilterDescription()
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.kind))
            {
                // A source label is added only when kind matches one of the three Constants
                // values; any other non-empty kind adds nothing.
                switch (this.kind)
                {
                    case Constants.OldCallback: sb.AppendFormat(@"来源【客服CallBack】"); break;
                    case Constants.NewCallback: sb.AppendFormat(@"来源【新CallBack】"); break;
                    case Constants.OnlineLeaveMsg: sb.AppendFormat(@"来源【在线留言】"); break;
                }
            }
            // Later segments each begin with ";", so if kind added nothing the text starts with
            // it: state "X" alone gives "搜索条件:;状态【X】。".
            if (!string.IsNullOrEmpty(this.state))
            {
                sb.AppendFormat(@";状态【{0}】", this.state);
            }
            if (!string.IsNullOrEmpty(this.shuoming))
            {
                sb.AppendFormat(@";说明【{0}】", this.shuoming);
            }
            if (!string.IsNullOrEmpty(this.ip))
            {
                sb.AppendFormat(@";IP【{0}】", this.ip);
            }
            if (!string.IsNullOrEmpty(this.frompage))
            {
                sb.AppendFormat(@";来源URL【{0}】", this.frompage);
            }
            if (!string.IsNullOrEmpty(this.actnote))
            {
                sb.AppendFormat(@";标签【{0}】", this.actnote);
            }
            // The time range and paging fields are not described; with no segments an empty string
            // is returned.
            return sb.Length > 0 ? string.Format("搜索条件:{0}。", sb) : sb.ToString();
        }
    }

}

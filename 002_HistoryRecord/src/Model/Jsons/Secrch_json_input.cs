/*
 * Bundles the input data for a history search: customer types, category drop-down entries,
 * selected operators, search links, filter history and the current selection. The constructor
 * gives every collection and HistoryData an empty instance, so callers can add without null
 * checks. SelectedData is the one property left null.
 */
using static HistoryRecord.BusinessLogic.HistoryRecord.Condition;
using HistoryRecord.Model.Jsons.SaveSearch;
using System.Collections;
using System.Collections.Generic;
namespace HistoryRecord.Model.Jsons
{
    public class Secrch_json_input
    {
        public List<SetCustomerColor_json_output> InitCustomerType { get; set; }
        public List<ChatCategory_json_output> ToCategoryDrop { get; set; }
        public List<string> OpertatorSelected { get; set; }
        /// <summary>
        /// ArrayList is untyped, so entries of any type can be stored.
        /// </summary>
        public ArrayList SearchLink { get; set; }
        public SearchFiltersModel HistoryData { get; set; }
        public RecordsFilters SelectedData { get; set; }
        public List<string> SystemMsgType { get; set; }
        public Secrch_json_input()
        {
            this.InitCustomerType = new List<SetCustomerColor_json_output>();
            this.ToCategoryDrop = new List<ChatCategory_json_output>();
            this.OpertatorSelected = new List<string>();
            this.SearchLink = new ArrayList();
            this.HistoryData = new SearchFiltersModel();
            // Starts with five fixed message-type labels rather than empty.
            this.SystemMsgType = new List<string> { "任务通知", "文件消息", "群成员相关变更", "群聊相关变更","开通会员"};
        }
    }
}

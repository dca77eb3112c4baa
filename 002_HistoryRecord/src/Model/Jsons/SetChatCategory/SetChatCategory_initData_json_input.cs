/*
 * Pairs an integer Id with a string Sid as plain settable properties; an Id that is never set
 * reads as 0.
 */
namespace HistoryRecord.Model.Jsons.SetChatCategory {
    public class SetChatCategory_initData_json_input {
        /// <summary>
        /// 会话分类的ID
        /// </summary>
        public int Id {
            get;
            set;
        }

        /// <summary>
        /// sessionId
        /// </summary>
        public string Sid {
            get;
            set;
        }
    }
}

/*
 * Holds six unparsed string values: startTime, endTime, type and three numbered values. The class
 * is internal, so only its own assembly can use it.
 */
namespace HistoryRecord.Model.Jsons.SetChatType {
    internal class ChatTimeRangeFilter {
        public string startTime {
            get;
            set;
        }
        public string endTime {
            get;
            set;
        }
        public string type {
            get;
            set;
        }
        public string firstValue {
            get;
            set;
        }
        public string secondValue {
            get;
            set;
        }
        public string thirdValue {
            get;
            set;
        }
    }
}

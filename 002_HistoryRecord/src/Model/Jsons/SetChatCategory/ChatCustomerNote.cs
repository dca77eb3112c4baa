/*
 * Groups four string values with no logic, checks or defaults, so every property is null until it
 * is set.
 */
namespace HistoryRecord.Model.Jsons.SetChatCategory {
    public class ChatCustomerNote {
        public string cid {
            get;
            set;
        }
        public string cname {
            get;
            set;
        }
        public string adminnote {
            get;
            set;
        }
        public string vtime {
            get;
            set;
        }
    }
}

/*
 * Bundles four string values with no logic. vtime and colors stay raw text, so any parsing falls
 * to whatever code reads them.
 */
namespace HistoryRecord.Model.Jsons.SetChatType {
    public class SetChatType_json_input {
        public string peldetra_id {
            get;
            set;
        }
        public string cid {
            get;
            set;
        }
        public string vtime {
            get;
            set;
        }
        public string colors {
            get;
            set;
        }
    }
}

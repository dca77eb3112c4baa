/*
 * Holds a Name and a Link as two settable strings, with no validation.
 */
namespace HistoryRecord.Model.Jsons.SerachMaliceVisitor {
    public class SearchLink {
        public string Name {
            get;
            set;
        }
        public string Link {
            get;
            set;
        }
    }
}

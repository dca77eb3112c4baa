// The key names of the talk page's search history (CefAsyncTalkTree.3 RecordSearchHistory: the "clear" marker, and the
// session key built as TALKPAGE_SEARCH_SESSION_KEY + search key + TALKPAGE_SEARCH_SESSION_HISTORYKEY). The holder stands
// nowhere in the repo; each value is the name the code gives it (as TConstHelper).
namespace EllaTec.Codes.Common
{
    public static class ConstantApp
    {
        public const string TALKPAGE_SEARCH_HISTORY_CLEAR = "TALKPAGE_SEARCH_HISTORY_CLEAR";
        public const string TALKPAGE_SEARCH_SESSION_KEY = "TALKPAGE_SEARCH_SESSION_KEY";
        public const string TALKPAGE_SEARCH_SESSION_HISTORYKEY = "TALKPAGE_SEARCH_SESSION_HISTORYKEY";
    }
}

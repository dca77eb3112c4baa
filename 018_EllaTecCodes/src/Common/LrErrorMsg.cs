/*
 * Holds a fixed set of shared message strings as static readonly fields. The static constructor
 * assigns every field once, before any of them is first read, and after that the values cannot
 * change.
 */
using System.Windows.Forms;
using System.Data.SQLite;
using Dapper;
namespace EllaTec.Codes.Common
{
    public static class LrErrorMsg
    {
        /// <summary>
        /// Because these fields are readonly, only the static constructor below can set them.
        /// Adding a message means declaring a field here and assigning it there.
        /// </summary>
        public static readonly string ParamerEmpty;
        public static readonly string ParamerError;
        public static readonly string NoChat;
        public static readonly string NoChatMsg;
        public static readonly string NoSite;
        public static readonly string Error;
        public static readonly string CrossSiteExists;
        public static readonly string SiteIdEmpty;
        public static readonly string BdtgSourceOutClosed;
        public static readonly string SogouZnzxNotSupport;
        public static readonly string ChatRepeat;
        public static readonly string NotHasPermission;
        public static readonly string AppTypeIsDifferent;
        public static readonly string NotFindVideo;
        /// <summary>
        /// 静态变量的构造函数
        /// </summary>
        static LrErrorMsg()
        {
            // The assignments need not follow declaration order. A field left out here would stay
            // null.
            ParamerEmpty = "";
            ParamerError = "";
            Error = "";
            NoSite = "";
            NoChat = "";
            NoChatMsg = "";
            CrossSiteExists = "";
            SiteIdEmpty = "";
            BdtgSourceOutClosed = "";
            SogouZnzxNotSupport = "";
            ChatRepeat = "";
            NotHasPermission = "";
            AppTypeIsDifferent = "";
            NotFindVideo = "";
        }
    }
}

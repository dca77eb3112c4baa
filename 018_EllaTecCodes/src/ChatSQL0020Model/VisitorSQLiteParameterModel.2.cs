/*
 * Holds System.Data.SQLite SQLiteParameter objects as public auto-properties on one part of a
 * partial class, so a parameter can be kept under a fixed property name and read back when a
 * command needs it. No property here has an initializer or any logic, so each reads as null until
 * it is assigned. Nothing ties one property to another. The names fall into two prefix groups,
 * pm1_ and pm2_.
 */
using System.Data.SQLite;

namespace EllaTec.Codes.ChatSQL0020Model {
    public partial class VisitorSQLiteParameterModel {


        /// <summary>
        /// Each pm1_ property is independent: assigning one neither creates nor changes any other,
        /// so every parameter a statement relies on must be set on its own before use.
        /// </summary>
        public SQLiteParameter pm1_id {get ;set ;}
        public SQLiteParameter pm1_cid {get ;set ;}
        public SQLiteParameter pm1_sid {get ;set ;}
        public SQLiteParameter pm1_cname {get ;set ;}
        public SQLiteParameter pm1_adminnote {get ;set ;}
        public SQLiteParameter pm1_chatkind {get ;set ;}

        public SQLiteParameter pm1_colors {get ;set ;}
        public SQLiteParameter pm1_colornames {get ;set ;}
        public SQLiteParameter pm1_ip {get ;set ;}
        public SQLiteParameter pm1_ipfrom {get ;set ;}
        public SQLiteParameter pm1_ipfrom1 {get ;set ;}
        public SQLiteParameter pm1_lng {get ;set ;}
        public SQLiteParameter pm1_os {get ;set ;}
        public SQLiteParameter pm1_resolution {get ;set ;}
        public SQLiteParameter pm1_monitor {get ;set ;}

        public SQLiteParameter pm1_browser {get ;set ;}
        public SQLiteParameter pm1_firstvisit {get ;set ;}
        public SQLiteParameter pm1_lastvisit {get ;set ;}
        public SQLiteParameter pm1_visitcount {get ;set ;}
        public SQLiteParameter pm1_pvcount {get ;set ;}
        public SQLiteParameter pm1_timezone {get ;set ;}
        public SQLiteParameter pm1_refer {get ;set ;}
        public SQLiteParameter pm1_searchkey {get ;set ;}
        public SQLiteParameter pm1_useragent {get ;set ;}

        public SQLiteParameter pm1_vtime {get ;set ;}
        public SQLiteParameter pm1_cpv {get ;set ;}
        public SQLiteParameter pm1_explain {get ;set ;}

        public SQLiteParameter pm1_username {get ;set ;}
        public SQLiteParameter pm1_userid {get ;set ;}
        public SQLiteParameter pm1_usernote {get ;set ;}
        public SQLiteParameter pm1_notekind {get ;set ;}
        public SQLiteParameter pm1_endtime {get ;set ;}
        /// <summary>
        /// C# property names are case-sensitive, so callers must spell this name with exactly this
        /// casing.
        /// </summary>
        public SQLiteParameter pm1_firstURl { get; set; }

        public SQLiteParameter pm1_tracks {get ;set ;}
        public SQLiteParameter pm1_chatwords {get ;set ;}
        public SQLiteParameter pm1_contactType {get ;set ;}
        /// <summary>
        /// This is a separate property from pm1_contactType, not an alias, so setting one leaves
        /// the other null.
        /// </summary>
        public SQLiteParameter pm1_contactType2 { get; set; }
        public SQLiteParameter pm1_extChat {get ;set ;}
        public SQLiteParameter pm1_sessionid {get ;set ;}

        /// <summary>
        /// The pm2_ group starts here; like pm1_ it holds only references, and this code supplies
        /// no value or parameter name.
        /// </summary>
        public SQLiteParameter pm2_Operator { get; set; }
        public SQLiteParameter pm2_Operators { get; set; }
        public SQLiteParameter pm2_timespan { get; set; }
        public SQLiteParameter pm2_wordscount { get; set; }
        public SQLiteParameter pm2_owordscount { get; set; }
        public SQLiteParameter pm2_pageurl { get; set; }
        public SQLiteParameter pm2_pingjia { get; set; }
        public SQLiteParameter pm2_startkind { get; set; }
        public SQLiteParameter pm2_endkind { get; set; }
        public SQLiteParameter pm2_chattime { get; set; }
        public SQLiteParameter pm2_ServerKind { get; set; }
        public SQLiteParameter pm2_lastoperator { get; set; }
        public SQLiteParameter pm2_roboton { get; set; }
        public SQLiteParameter pm2_chatgpt { get; set; }
        /// <summary>
        /// This and pm2_Operators are separate slots that can hold different parameter objects.
        /// </summary>
        public SQLiteParameter pm2_Operators1 { get; set; }

        /// <summary>
        /// These last four follow the same pattern and also start as null.
        /// </summary>
        public SQLiteParameter pm2_yatsiteid { get; set; }
        public SQLiteParameter pm2_yatchatid { get; set; }
        public SQLiteParameter pm2_vmobile { get; set; }
        public SQLiteParameter pm2_sidkind { get; set; }
       

    }
}

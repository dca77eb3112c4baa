using System;

namespace HistoryRecord.Model.Jsons.SetChatCategory {
    /// <summary>
    /// Save request for a chat category; the class name differs from its file name, so search by
    /// class name.
    /// </summary>
    public class SaveChatCategory_save_json_input {
        /// <summary>
        /// sessionId
        /// </summary>
        public string Peldetra_id {
            get;
            set;
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        public string Cid {
            get;
            set;
        }

        /// <summary>
        /// 会话类型
        /// </summary>
        public string Chatkind {
            get;
            set;
        }

        /// <summary>
        /// ID
        /// </summary>
        public int Id {
            get;
            set;
        }

        /// <summary>
        /// 网站ID
        /// </summary>
        public string Sid {
            get;
            set;
        }

        /// <summary>
        /// 分类
        /// </summary>
        public string Category {
            get;
            set;
        }

        /// <summary>
        /// 留言时间
        /// </summary>
        public System.DateTime Vtime {
            get;
            set;
        }

        /// <summary>
        /// 会话开始时间
        /// </summary>
        public System.DateTime StartTime {
            get;
            set;
        }

        /// <summary>
        /// 会话结束时间
        /// </summary>
        public System.DateTime EndTime {
            get;
            set;
        }

        /// <summary>
        /// 访客来源
        /// </summary>
        public string visitorsource {
            get;
            set;
        }

        /// <summary>
        /// StaffID
        /// </summary>
        public string sguid {
            get;
            set;
        }

        /// <summary>
        /// 技能组ID
        /// </summary>
        public string sgsid {
            get;
            set;
        }
    }
}

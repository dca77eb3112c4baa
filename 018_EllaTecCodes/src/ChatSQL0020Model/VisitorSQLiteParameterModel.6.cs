using System.Data.SQLite;
using System.Windows.Forms;

namespace EllaTec.Codes.ChatSQL0020Model
{
    public partial class VisitorSQLiteParameterModel
    {
        /// <summary>
        /// ID(自增长)
        /// </summary>
        public SQLiteParameter ID;

        /// <summary>
        /// 访客编号
        /// </summary>
        public SQLiteParameter vCode;

        /// <summary>
        /// 访客姓名
        /// </summary>
        public SQLiteParameter vName;

        /// <summary>
        /// 访客昵称
        /// </summary>
        public SQLiteParameter vNick;
    }
}

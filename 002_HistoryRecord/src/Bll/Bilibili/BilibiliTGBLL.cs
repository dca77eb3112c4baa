/*
 * A JSObject subclass that keeps the HistoryFrm and IDal passed to its constructor in private
 * fields.
 */
using System.Windows.Forms;
using HistoryRecord.Model;
using Net.HtmlUI;
using HistoryRecord.Services.ServicesInterfaces;

namespace HistoryRecord.BLL.Bilibili
{
    public class BilibiliTGBLL:JSObject
    {
        #region 字段
        HistoryFrm parentForm;
        private readonly IDal _iDal;
        #endregion

        #region 构造函数
        /// <summary>
        /// Neither argument is checked for null, so a null form or data layer is stored as given.
        /// </summary>
        public BilibiliTGBLL(HistoryFrm parentForm, IDal iDal)
        {
            this._iDal = iDal;
            this.parentForm = parentForm;
        }
        #endregion
    }
}

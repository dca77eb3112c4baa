/*
 * Plain data item whose properties are all settable, for JSON or UI use. A numeric TxType is
 * turned into a display label by TxTypeName, and the item also carries a keyword to match, an
 * answer, an order and tag fields. The constructor sets most strings to empty and the numbers to
 * zero.
 */
using System;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace EllaTec.Codes.Model.Mod
{
    public class ModTiXingItem
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int TxType { get; set; }
        /// <summary>
        /// 提醒类型 
        /// 1上首页
        /// 2回复
        /// 3付费
        /// </summary>
        public string TxTypeName
        {
            get
            {
                string test = "";
                switch (TxType)
                {
                    case 1:
                        test = "上首页";
                        break;
                    case 2:
                        test = "回复";
                        break;
                    case 3:
                        test = "付费";
                        break;
                    default:
                        // Any value other than 1 to 3 falls here and gets "错误" plus the number.
                        // The constructor never sets TxType, so a new item shows "错误0".
                        test = "错误" + TxType.ToString();
                        break;
                }
                return test;
            }
        }
	    public int Order { get; set; }
        /// <summary>
        /// 需要命中的关键字
        /// </summary>
        public string PiPeiKeyword { get; set; }
        public int Type { get; set; }
        public string Tag { get; set; }
	    /// <summary>
	    /// Content is not assigned here and stays null until set, while the other strings start as
	    /// empty.
	    /// </summary>
	    public ModTiXingItem()
        {
            ID = "";
            Title = "";
            PiPeiKeyword = "";
            Answer = "";
            Tag = "";
            FaqId = "";
            Type = 0;
            Order = 0;
        }
	    public string Answer { get; set; }
        public string FaqId { get; set; }
    }
}

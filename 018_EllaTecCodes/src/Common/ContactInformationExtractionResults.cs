using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EllaTec.Properties;

/// <summary>
///命名空间详解:
///EllaTec.Codes   项目名字
///.Val     文件夹名字
///.ContactInformationExtractionResults.cs      文件名
///文件样例可以通过模板创建
/// </summary>
namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 数据值类：访客联系方式提取结果
    /// </summary>
    public partial class ContactInformationExtractionResults
    {

        /// <summary>
        /// 邮箱数量 *
        /// </summary>
        public int EmailCount
        {
            // A null list counts as 0, so callers can read counts without checking whether that
            // kind was extracted at all.
            get { return Email == null ? 0 : Email.Count; }
        }
        /// <summary>
        /// 手机数量 *
        /// </summary>
        public int PhoneCount
        {
            get { return Phone == null ? 0 : Phone.Count; }
        }
        /// <summary>
        /// QQ数量  *
        /// </summary>
        public int QQCount
        {
            get { return QQ == null ? 0 : QQ.Count; }
        }
        /// <summary>
        /// 微信数量  *
        /// </summary>
        public int WeiXinCount
        {
            get { return WeiXin == null ? 0 : WeiXin.Count; }
        }

        /// <summary>
        /// 邮箱地址列表
        /// </summary>
        public List<string> Email { get; set; }

        /// <summary>
        /// 手机号码列表
        /// </summary>
        public List<string> Phone { get; set; }

        /// <summary>
        /// QQ号列表
        /// </summary>
        public List<string> QQ { get; set; }

        /// <summary>
        /// 微信号列表
        /// </summary>
        public List<string> WeiXin { get; set; }

    }
}

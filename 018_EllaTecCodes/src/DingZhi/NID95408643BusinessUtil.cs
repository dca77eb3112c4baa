using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 95408643 客户相关 二次开发公共方法
    /// </summary>
    public class NID95408643BusinessUtil
    {
        #region 智能机器人

        /// <summary>
        /// 是否属于定制站点
        /// </summary>
        /// <param name="siteid">站点ID</param>
        /// <returns></returns>
        public static bool IsQuickCydaRia(string siteid)
        {
            // Substring match, not equality: any site ID that contains this digit run counts as
            // custom. A null siteid throws here instead of returning false.
            return siteid.Contains("176544");//订单属于定制站点;
        }

        #endregion
    }
}

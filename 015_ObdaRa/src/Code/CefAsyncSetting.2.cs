/*
 * Handles two requests from the embedded browser page. One turns a main-server result into a
 * QR-code render call. The other builds a filtered, paged customer query. Each method reads the
 * incoming JObject and turns failures into an info message. It then sends a JSON object with
 * isSucess and info back through CefForm_Task.LoadUrlAsync as script text calling a KFCommon
 * function. GetCustomerList appends optional filters to a WHERE suffix and asks m_Environment,
 * cast to DP_tbcustomer, for one page. Text values go through EscapeSqlValue, and the FriendCount
 * operator must pass ToSqlCompareOperator.
 */
using LrException = EllaTec.Codes.Common.LrException;
using EllaTec.Codes;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ObdaRa.Code
{
    /// <summary>
    /// CEF请求异步返回值的 JS对象绑定
    /// </summary>
    public partial class CefAsyncSetting : JSObject
    {
        /// <summary>
        /// 创建一键获取KF账号的链接
        /// </summary>
        /// <param name="jOData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateKFAccountUrl(JObject jOData)
        {
            #region 实例化返回值
            // Results start as failure with an empty message; only a path that finishes without
            // throwing sets rstbool to true.
            JObject resultJObj = new JObject();
            string exstr = "";
            bool rstbool = false;
            #endregion

            #region 请求参数格式化
            try
            {
                // Code 0 means success. Any other code uses Data, cast to string, as the message,
                // so a non-string Data throws and falls to the general handler.
                var info = jOData.ToObject<MainServerResultItem>();
                rstbool = info.Code == 0;
                if (!rstbool)
                {
                    exstr = (string)info.Data;
                }
            }
            catch (Exception ex)
            {
                // Any conversion failure is logged and replaced by the generic
                // AppConst.InitErrorString text.
                exstr = AppConst.InitErrorString;
                ErrorLog.AddErrorLog(ex, "创建一键获取KF账号的链接失败");
            }
            #endregion

            #region 返回CEF操作结果
            // The object is serialized without indentation and placed inside the call text, giving
            // script like KFCommon.RenderQRCode({"isSucess":...,"info":""}).
            resultJObj.Add("isSucess", CommonFn.AsyncRstSuc(rstbool));
            resultJObj.Add("info", exstr);
            CefForm_Task.LoadUrlAsync(MainForm, "KFCommon.RenderQRCode(" + resultJObj.ToString(Formatting.None) + ")", "2000");
            #endregion
        }



        /// <summary>
        /// 获取客户列表
        /// </summary>
        /// <param name="jOData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCustomerList(JObject jOData)
        {
            #region 实例化返回值
            JObject resultJObj = new JObject();
            string exstr = "";
            bool rstbool = false;
            #endregion

            #region 参数所有处理并发送请求
            try
            {
                // A negative pageIndex is clamped to 0 and a negative pageSize becomes 10; zero is
                // passed through unchanged.
                int pageIndex = (int)jOData["pageIndex"];
                if (pageIndex < 0)
                {
                    pageIndex = 0;
                }
                int pageSize = (int)jOData["pageSize"];
                if (pageSize < 0)
                {
                    pageSize = 10;
                }
                // Each filter appends " and ..." to this string, which is later prefixed with
                // "1=1" so the first condition needs no special case.
                string querywhere = "";
                var keyword = (string)jOData["keyword"];
                if (BelnoRix.IsNotEmpty(keyword))
                {
                    // The three OR matches are wrapped in parentheses so they stay one condition
                    // among the ANDs. A keyword such as it's becomes like '%it''s%'.
                    querywhere = querywhere
                          + " and ( remarkname like '%" + EscapeSqlValue(keyword) + "%'"
                          + " or NickName like '%" + EscapeSqlValue(keyword) + "%'"
                          + " or wxcode like '%" + EscapeSqlValue(keyword) + "%')";

                }
                var cityCode = (string)jOData["cityCode"];
                if (BelnoRix.IsNotEmpty(cityCode))
                {
                    querywhere = querywhere + " and guishu = '" + EscapeSqlValue(cityCode) + "'";
                }
                else
                {
                    // With no city given, the query is limited to every code in CityData. Codes A
                    // and B build "'A','B',", the trailing comma is cut, and the result is
                    // in('A','B').
                    string citycodestr = "";
                    var citys = m_DataRepoList.CityData.ToJArray();
                    for (int i = 0; i < citys.Count; i++)
                    {
                        citycodestr += "'" + citys[i]["Code"].ToString() + "',";
                    }
                    if (citycodestr != "")
                    {
                        citycodestr = citycodestr.Substring(0, citycodestr.Length - 1);
                        querywhere += " and guishu in(" + citycodestr + ")";
                    }
                    else
                    {
                        // An empty city list raises LrException, whose message is returned to the
                        // page without logging.
                        LrException.ThrowException("暂时无法获取所有地市信息，请先获取");
                    }
                }// 如果当前城市为空，将获取可见的城市

                // When syncData is true, SyncData runs before the query. A non-empty string it
                // returns is treated as an error and rethrown, so the page gets that text.
                if ((bool)jOData["syncData"])
                {
                    exstr = SyncData();
                    if (BelnoRix.IsNotEmpty(exstr))
                    {
                        LrException.ThrowException(exstr);
                    }
                }// 同步数据后再返回

                var cusLevel = (string)jOData["cus_level"];
                if (BelnoRix.IsNotEmpty(cusLevel))
                {
                    querywhere += " and CusLevel = '" + EscapeSqlValue(cusLevel) + "'";
                }// 客户等级

                var cusSource = (string)jOData["cus_source"];
                if (BelnoRix.IsNotEmpty(cusSource))
                {
                    querywhere += " and CusSource = '" + EscapeSqlValue(cusSource) + "'";
                }// 客户来源

                // These filters are read from the nested param.var object, not from the top level
                // of the request.
                var managerCityOrRegion = (string)jOData["param"]["var"]["managerCityOrRegion"];
                if (BelnoRix.IsNotEmpty(managerCityOrRegion))
                {
                    querywhere += " and ManagerCityOrRegion = '" + EscapeSqlValue(managerCityOrRegion) + "'";
                }// 客户维系城市或中心

                var unitName = (string)jOData["param"]["var"]["unitName"];
                if (BelnoRix.IsNotEmpty(unitName))
                {
                    querywhere += " and UnitName like '%" + EscapeSqlValue(unitName) + "%'";
                }//单位名称

                var comment = (string)jOData["param"]["var"]["comment"];
                if (BelnoRix.IsNotEmpty(comment))
                {
                    querywhere += " and Note like '%" + EscapeSqlValue(comment) + "%'";
                }//备注

                var nickName = (string)jOData["param"]["var"]["nickName"];
                if (BelnoRix.IsNotEmpty(nickName))
                {
                    querywhere += " and NickName like '%" + EscapeSqlValue(nickName) + "%'";
                }

                var cusPhone = (string)jOData["param"]["var"]["cusPhone"];
                if (BelnoRix.IsNotEmpty(cusPhone))
                {
                    querywhere += " and CusPhone like '%" + EscapeSqlValue(cusPhone) + "%'";
                }

                var wechatID = (string)jOData["param"]["var"]["wechatID"];
                if (BelnoRix.IsNotEmpty(wechatID))
                {
                    querywhere += " and WechatID like '%" + EscapeSqlValue(wechatID) + "%'";
                }

                var cusType = (string)jOData["param"]["var"]["cusType"];
                if (BelnoRix.IsNotEmpty(cusType))
                {
                    querywhere += " and CusType = '" + EscapeSqlValue(cusType) + "'";
                }

                var friendCount = (string)jOData["param"]["var"]["friendCount"];
                if (BelnoRix.IsNotEmpty(friendCount))
                {
                    // The operator must be in the whitelist and the count must parse as a long
                    // with invariant culture. For example, " 15 " with ">=" appends " and
                    // FriendCount >= 15". Bad text in either throws FormatException, which is
                    // logged as a generic error.
                    string friendCountOp = ToSqlCompareOperator((string)jOData["param"]["var"]["friendCountOp"]);
                    long friendCountValue = long.Parse(friendCount.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                    querywhere = querywhere + " and FriendCount " + friendCountOp + " " + friendCountValue.ToString(CultureInfo.InvariantCulture);
                }

                var cusCreateTime = (string)jOData["param"]["var"]["cusCreateTime"];
                if (BelnoRix.IsNotEmpty(cusCreateTime))
                {
                    // The range is expected as "start - end" with spaces around the hyphen. Text
                    // like "X - Y" gives start X and end Y, both inclusive. Fewer than two parts
                    // throws on the index and lands in the general handler.
                    string[] cusCreateTimes = cusCreateTime.Split(new string[] { " - " }, StringSplitOptions.RemoveEmptyEntries);
                    string cusCreateTimeStart = cusCreateTimes[0];
                    string cusCreateTimeEnd = cusCreateTimes[1];
                    querywhere = querywhere + " and CusCreateTime >='" + EscapeSqlValue(cusCreateTimeStart) + "' and CusCreateTime <='" + EscapeSqlValue(cusCreateTimeEnd) + "'";
                }// CRM创建时间

                var addCusTime = (string)jOData["param"]["var"]["addCusTime"];
                if (BelnoRix.IsNotEmpty(addCusTime))
                {
                    // Same "start - end" split and inclusive bounds as the creation-time filter,
                    // applied to AddCusTime.
                    string[] addCusTimes = addCusTime.Split(new string[] { " - " }, StringSplitOptions.RemoveEmptyEntries);
                    string addCusTimeStart = addCusTimes[0];
                    string addCusTimeEnd = addCusTimes[1];
                    querywhere = querywhere + " and AddCusTime >='" + EscapeSqlValue(addCusTimeStart) + "' and AddCusTime <='" + EscapeSqlValue(addCusTimeEnd) + "'";
                }// 添加时间

                int outcount;
                // Rows come back newest id first, and outcount carries the total match count for
                // paging. A null table is replaced with an empty one so serialization still yields
                // a table payload.
                DataTable userData = ((DP_tbcustomer)m_Environment).GetDBPageList(pageIndex, pageSize, "1=1" + querywhere, "id desc", out outcount);
                if (userData == null)
                {
                    userData = new DataTable();
                }
                resultJObj.Add("tableData", userData.ToJsonStrWithDeraultWay());
                resultJObj.Add("totalCount", outcount);
                rstbool = true;
            }
            catch (LrException lrexc)
            {
                // LrException messages go to the page verbatim without logging. Any other
                // exception is logged and shown as the generic text.
                exstr = lrexc.Message;
            }
            catch (Exception ex)
            {
                exstr = AppConst.InitErrorString;
                ErrorLog.AddErrorLog(ex, "获取客户列表失败");
            }
            // Added after the try so both outcomes carry isSucess and info. On success, tableData
            // and totalCount are present as well.
            resultJObj.Add("isSucess", CommonFn.AsyncRstSuc(rstbool));
            resultJObj.Add("info", exstr);
            #endregion

            #region 返回CEF操作结果
            // The page receives the result through KFCommon.BackInfo, where the QR-code method
            // uses RenderQRCode.
            CefForm_Task.LoadUrlAsync(MainForm, "KFCommon.BackInfo(" + resultJObj.ToString(Formatting.None) + ")", "2000");
            #endregion
        }

        /// <summary>
        /// SQL 字符串值中的单引号转义
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Null comes back unchanged. Otherwise each single quote is doubled so the value stays
            // inside its quoted SQL literal: it's becomes it''s.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 取得 SQL 比较运算符
        /// </summary>
        private static string ToSqlCompareOperator(string op)
        {
            // Null or whitespace becomes an empty string, which reaches the default branch and
            // throws. A match is returned trimmed, so " >= " yields ">=".
            string trimmed = op == null ? "" : op.Trim();
            switch (trimmed)
            {
                case "=":
                case "==":
                case "!=":
                case "<>":
                case "<":
                case "<=":
                case ">":
                case ">=":
                    return trimmed;
                default:
                    throw new FormatException("Unsupported comparison operator: " + trimmed);
            }
        }
    }
}

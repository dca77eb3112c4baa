/*
 * Writes visitor history into the sheet held by the given NPOIHelper, then saves it. Row 0 is a
 * header: two time columns, then one column per configured main-table column, read from SQLite.
 * Each visitor gets one row, and its cells are filled by reflection from the bound property names.
 * Chat content can follow, taken from one SQLite file per GuestID, either per listed visitor or by
 * a keyword query over the sTime–eTime range. A single currentRow counter is shared by all these
 * steps, so each step must advance it before creating its rows.
 */
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Model;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.SqliteModel.Chart;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.BusinessLogic
{
    public partial class ExportFrmBLL : JSObject
    {
        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="vList"></param>
        /// <param name="poiHelper"></param>
        /// <returns></returns>
        public async Task<bool> ExportExcelAsync(List<V_visitors> vList, NPOIHelper poiHelper, string sTime, string eTime, bool isExportChat, int exChatType)
        {
            // The mapped DTO list feeds the body rows, while the raw vList is still used later for
            // GuestID lookups in chat mode 1, so both lists keep the same order and count.
            var newdtoList = vList.MapToList<V_visitors, V_visitorsOutputDto>();
            // Shared cursor into the sheet; every block increments it before or after CreateRow,
            // so rows are never overwritten as long as that order holds.
            int currentRow = 0;

            try
            {
                var titleRow = poiHelper.sheet.CreateRow(currentRow);
                titleRow.CreateCell(0).SetCellValue(StatisConstant.Time.Chinese.ToUpper());
                titleRow.CreateCell(1).SetCellValue(StatisConstant.Time.English.ToUpper());


                //表头主要列
                List<HistoryMainTableColumn> mainTableColumn = SqliteHelper.ExecuteQuery<HistoryMainTableColumn>(SQLiteStatement.sql_queryAllMainTableCols);

                // Configured columns start at index 2 because columns 0 and 1 hold the two time
                // values.
                int i = 2;
                foreach (var item in mainTableColumn)
                {
                    // The header cell shows the localized tag for BindColumn, and the same
                    // BindColumn is later used as a property name on V_visitorsOutputDto, so both
                    // loops walk mainTableColumn in the same order.
                    titleRow.CreateCell(i).SetCellValue(MutliangaugeLRHistoryNf.GetTagName(item.BindColumn));
                    i++;
                }


                //表体
                foreach (var item in newdtoList)
                {
                    currentRow++;

                    // currentRow is incremented first, so the first visitor lands on row 1,
                    // directly under the header on row 0.
                    var row = poiHelper.sheet.CreateRow(currentRow);
                    row.CreateCell(0).SetCellValue(item.LastVisitTime2);
                    row.CreateCell(1).SetCellValue(item.LastVisitTime.ToString());

                    var addI = 2;
                    foreach (var itemOfmainTableColumn in mainTableColumn)
                    {
                        // GetProperty returns null when BindColumn matches no public property of
                        // V_visitorsOutputDto; the next line calls GetValue on that result.
                        var property = typeof(V_visitorsOutputDto).GetProperty(itemOfmainTableColumn.BindColumn);

                        // Null property values become a null string through the ?. operator
                        // instead of throwing.
                        row.CreateCell(addI).SetCellValue(property.GetValue(item, null)?.ToString());
                        addI++;
                    }
                }

                //聊天内容

                if (isExportChat)
                {
                    //选中当前按钮Url
                    if (exChatType == 1)
                    {

                        // The "chat content" label row sits directly after the last visitor row.
                        currentRow++;
                        //接下来写入聊天内容，表头写 聊天内容：
                        var chatTitleRow = poiHelper.sheet.CreateRow(currentRow);
                        chatTitleRow.CreateCell(0).SetCellValue(MutliangaugeLRHistoryNf.GF["chatContent"] + ":");


                        //选择时间范围内的聊天记录
                        //RowsChatTitle:Time WidgetID WebLink TracNumber
                        int currentChatRow = 0;


                        // Walks the raw vList rather than the DTOs, because the chat database is
                        // located by GuestID.
                        foreach (var item in vList)
                        {

                            // Each guest has its own database file named "<GuestID>.db" under
                            // ChattingAssistantPath.
                            var dbPath = SystemPaths.ChattingAssistantPath + "/" + item.GuestID + ".db";

                            // A guest without a database still uses one row and one chat counter
                            // step, so later guests keep their positions.
                            if (!File.Exists(dbPath))
                            {
                                currentRow++;
                                currentChatRow++;

                                var noChatValue = poiHelper.sheet.CreateRow(currentRow);
                                noChatValue.CreateCell(0).SetCellValue(MutliangaugeLRHistoryNf.GF["noChat"]);

                                continue;
                            }


                            currentRow++;
                            currentChatRow++;

                            DynamicParameters pram = new DynamicParameters();
                            // @time is the zero-based position of the guest within vList, counting
                            // guests with no database as well; for example, the third guest passes
                            // 2.
                            pram.Add("@time", currentChatRow - 1);
                            List<ChatWords> chatContentList = SqliteHelper.ExecuteQuery<ChatWords>(dbPath, SQLiteStatement.sql_queryChatContent, pram);

                            var chatValueRow = poiHelper.sheet.CreateRow(currentRow);

                            foreach (var itemOfchatContentList in chatContentList)
                            {
                                string dd = ResultParser.Utf16ToUtf8(itemOfchatContentList.Chat);
                                // Each chat entry is written into the column given by its UE
                                // value, so several entries share this one row.
                                chatValueRow.CreateCell(itemOfchatContentList.UE).SetCellValue(dd);

                            }
                            // Columns 0–4 of the chat row are merged into one cell.
                            poiHelper.MergedRegion(currentRow, currentRow, 0, 4);
                        }

                    }
                    else
                    {
                        // The keyword-based export runs inside LoadHistoryRecordDataAsync, and the
                        // surrounding method awaits it before saving.
                        await LoadHistoryRecordDataAsync(async () =>
                        {
                            string sql = SQLiteStatement.sql_queryKeywordChatList;
                            string sqlCount = SQLiteStatement.sql_queryKeywordChatListCount;

                            List<string> paramsList = new List<string>();
                            paramsList.Add("@sTime");
                            paramsList.Add("@eTime");

                            // The count query and the paged query use the same @sTime and @eTime
                            // values.
                            var pram = new DynamicParameters();
                            pram.Add("@sTime", sTime);
                            pram.Add("@eTime", eTime);

                            //第一要先count看值 然后每10000 一次性取出来到计算处理
                            int qGuestIDCount = SqliteHelper.ExecuteQuery<int>(sqlCount, pram).First();
                            int offset = 0;


                            // Pages of 10000 rows are read until offset passes the count. A count
                            // of 0 still runs one page at offset 0, and a count of exactly 10000
                            // runs pages at 0 and 10000.
                            while (offset <= qGuestIDCount)
                            {
                                // SQLite "LIMIT offset,count" syntax; the page size here must
                                // match the step added at the end of the loop.
                                string lastSql = sql + " Limit " + offset + ",10000";
                                var qGuestID = SqliteHelper.ExecuteQuery(lastSql, paramsList, sTime, eTime).Tables[0];

                                //遍历所有GuestID的sqlite数据
                                foreach (DataRow guestRow in qGuestID.Rows)
                                {
                                    string hisUri;
                                    //urlexmethod中的空白是找不到db的原因
                                    string urlexmethod = HttpUtility.UrlEncode(guestRow["urlexmethod"].ToString());
                                    // Rows whose method equals the fixed literal keep their method
                                    // text as it is; all other rows are URL-encoded through
                                    // ResultParser.
                                    if (!guestRow["method"].ToString().Equals("订单页面"))
                                    {
                                        hisUri = ResultParser.urlEncode(guestRow["method"].ToString());
                                    }
                                    else
                                    {
                                        hisUri = guestRow["method"].ToString();
                                    }

                                    guestRow["method"] = hisUri;

                                    // The database path is built the same way as in chat mode 1.
                                    var dbPath = SystemPaths.ChattingAssistantPath + "/" + guestRow["GuestID"] + ".db";

                                    // Here the "no chat" row is written at the current row before
                                    // the counter advances, unlike mode 1, where the counter
                                    // advances first.
                                    if (!File.Exists(dbPath))
                                    {
                                        var noChatRow = poiHelper.sheet.CreateRow(currentRow);
                                        noChatRow.CreateCell(0).SetCellValue(MutliangaugeLRHistoryNf.GF["noChat"]);
                                        currentRow++;
                                        continue;
                                    }


                                    string sql1 = @"SELECT DISTINCT Time FROM ChattingAssistant WHERE WebLink=@addr";


                                    pram = new DynamicParameters();

                                    pram.Add("@addr", urlexmethod);
                                    // Finds the distinct chat times recorded for this URL; only
                                    // the first one is used below.
                                    var qTime = SqliteHelper.ExecuteQuery(dbPath, sql1, CommandType.Text, pram).Tables[0];

                                    //会在符合条件下每次插入数据后都换行
                                    if (qTime.Rows.Count > 0)
                                    {
                                        currentRow++;
                                        string sql2 = SQLiteStatement.sql_queryChatList;

                                        // A title row and a value row are created on two
                                        // consecutive rows, and currentRow ends on the value row.
                                        var chatTitleRow = poiHelper.sheet.CreateRow(currentRow); currentRow++;
                                        var chatValueRow = poiHelper.sheet.CreateRow(currentRow);

                                        pram = new DynamicParameters();
                                        pram.Add("@time", qTime.Rows[0][0]);
                                        pram.Add("@addr", urlexmethod);
                                        // The body always ends in break, so it runs exactly one
                                        // pass.
                                        do
                                        {

                                            var chatList = SqliteHelper.ExecuteQuery(dbPath, sql2, CommandType.Text, pram).Tables[0];

                                            // An empty result set with no columns stops the pass
                                            // before any cell is written.
                                            if (chatList.Columns.Count == 0)
                                            {
                                                break;
                                            }

                                            foreach (DataColumn x in chatList.Columns)
                                            {
                                                // Column names of the chat result are numeric
                                                // strings and double as target cell indexes in the
                                                // title row.
                                                chatTitleRow.CreateCell(int.Parse(x.ColumnName)).SetCellValue(ResultParser.Utf16ToUtf8(x.Caption));
                                            }

                                            foreach (DataRow y in chatList.Rows)
                                            {


                                                string decodeValue;
                                                // The text comes from column "2" when it is
                                                // non-empty; otherwise the JSON in column "1" is
                                                // read as content[0].text; otherwise column "0" is
                                                // URL-decoded.
                                                if (y["2"].ToString().Length != 0)
                                                {
                                                    decodeValue = y["2"].ToString();
                                                }
                                                else if(y["1"].ToString().Length != 0)
                                                {
                                                    var jarray = JArray.Parse(y["1"].ToString());
                                                    string value = jarray["content"][0]["text"].ToString();
                                                    decodeValue = value;
                                                }
                                                else
                                                {
                                                    decodeValue = System.Net.WebUtility.UrlDecode(y["0"].ToString());
                                                    
                                                }

                                                // The target cell index is parsed from the text of
                                                // column "2".
                                                chatValueRow.CreateCell(int.Parse(y["2"].ToString())).SetCellValue(decodeValue);
                                            }
                                            //为了让下一次插入时可以判断这次塞值的结果是否有插入进去相差两行,导致第一行插入的内容跑到第二行
                                            currentRow++;
                                            break;
                                        } while (true);
                                    }

                                    // Merges columns 0–4 of both the row before the cursor and the
                                    // row at the cursor.
                                    poiHelper.MergedRegion(currentRow - 1, currentRow - 1, 0, 4);
                                    poiHelper.MergedRegion(currentRow, currentRow, 0, 4);


                                    // Leaves one row of space before the next guest.
                                    currentRow++;
                                }
                                // Moves to the next page of 10000 rows.
                                offset += 10000;
                            }
                        });
                    }
                }

                // Saving happens only after every row has been written; if an exception occurs
                // first, the sheet is not saved.
                await poiHelper.Save();

            }
            catch (Exception ex)
            {
                // Any failure is rethrown to the caller, so the method returns true only when the
                // whole export completes.
                throw ex;
            }

            ;
            return true;
        }

    }
}

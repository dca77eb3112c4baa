/*
 * Lets the user pick an Excel workbook, checks that the first sheet's header row holds the
 * expected Chinese column titles, and turns each data row into a JSON array. It drops the scene
 * column, splits the test steps on '|', and maps the expected-result text to "1", "0" or "". Rows
 * from sheets without the optional columns are padded to the seven-column layout. The table is
 * posted with the user id to the keyword import endpoint. The outcome is then passed to the page's
 * importKeywordCallback in the "main" frame.
 */
using System;

using System.IO;
using System.Windows.Forms;

using System.Runtime.CompilerServices;

using Net.HtmlUI;

using Chromium.Remote;
using Chromium.Remote.Event;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using System.Data.SQLite;



using System.Net.Sockets;

using NPOI;
using NPOI.Util;
using NPOI.POIFS;
using NPOI.XSSF;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

using System.Web;
using System.Xml;

using System.Runtime.Remoting.Channels;

// The main code of ZalneZo.htm.

namespace ZalneZo
{
    partial class Keyword : JSObject
    {

        // ---------------------
        // 导入自动化关键词及说明
        //----------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ImportKeyword( object sender, CfrV8HandlerExecuteEventArgs e )
        {
            // Result object handed to the page callback; imporeSuc becomes true only once the
            // server returns a non-empty body.
            JObject jsonX = new JObject();
            bool imporeSuc = false;
            string errorTip = "";

            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "Excel|*.xls;*.xlsx";

            // 缺少 RF名称 列
            int missingName = 0;
            // 缺少 发送内容、预期结果 列
            int missingContent = 0;

            // If the dialog is cancelled, nothing further runs and the page callback is never
            // called.
            if ( openFile.ShowDialog() == DialogResult.OK )
            {
                string filePath = openFile.FileName;

                // 打开 Excel
                IWorkbook workbook = null;

                try
                {
                    using ( FileStream stream = File.OpenRead( filePath ) )
                    {
                        // Only a lowercase ".xls" extension selects the HSSF reader; any other
                        // name, including ".XLS", is opened as XLSX.
                        if ( Path.GetExtension( filePath ) == ".xls" )
                        {
                            workbook = new HSSFWorkbook( stream );
                        }
                        else
                        {
                            workbook = new XSSFWorkbook( stream );
                        }
                    }
                }
                catch ( Exception err )
                {
                    // On a read failure workbook stays null, so the check below returns without
                    // notifying the page.
                    MessageBox.Show( " 转换失败，" + err.Message );

                    errorTip = "导入失败";
                }

                if ( workbook == null )
                {
                    return;
                }

                // Only the first sheet is imported; any other sheets are ignored.
                ISheet sheet = workbook.GetSheetAt( 0 );

                JArray allRow = new JArray();

                string checkReuslt = "";

                IRow headerRow = sheet.GetRow( 0 );
                // LastCellNum is one past the last header cell, so a seven-column header gives
                // index 6, and data cells beyond the header width are never read.
                int lastCellIndex = headerRow.LastCellNum - 1;

                // Compares header cells by exact text in fixed order; count decides how far to
                // check: 4 stops after RF类型, 5 also needs RF名称, and any other value checks all
                // seven titles.
                bool CheckHeader( int count )
                {
                    IRow row = headerRow;

                    if ( row.GetCell( 0 ).ToString() != "场景" )
                    {
                        return false;
                    }
                    if ( row.GetCell( 1 ).ToString() != "测试步骤" )
                    {
                        return false;
                    }
                    if ( row.GetCell( 2 ).ToString() != "SOP" )
                    {
                        return false;
                    }
                    if ( row.GetCell( 3 ).ToString() != "RF类型" )
                    {
                        return false;
                    }

                    if ( count == 4 )
                    {
                        return true;
                    }

                    if ( row.GetCell( 4 ).ToString() != "RF名称" )
                    {
                        return false;
                    }

                    if ( count == 5 )
                    {
                        return true;
                    }

                    if ( row.GetCell( 5 ).ToString() != "发送内容" )
                    {
                        return false;
                    }

                    if ( row.GetCell( 6 ).ToString() != "预期结果" )
                    {
                        return false;
                    }


                    return true;
                }

                // The header width picks the layout. Four columns flag both the name and the
                // content as missing, and five flag only the content. Any width other than 4, 5 or
                // 7 leaves checkReuslt empty, so the import is rejected below.
                if ( headerRow.LastCellNum == 4 )
                {
                    missingName = 1;
                    missingContent = 1;

                    if ( CheckHeader( 4 ) )
                    {
                        checkReuslt = "1";
                    }
                }

                if ( headerRow.LastCellNum == 5 )
                {
                    missingContent = 1;

                    if ( CheckHeader( 5 ) )
                    {
                        checkReuslt = "1";
                    }
                }

                if ( headerRow.LastCellNum == 7 )
                {
                    if ( CheckHeader( 7 ) )
                    {
                        checkReuslt = "1";
                    }
                }

                try
                {
                    // JsonConvert.ToString turns the message into a quoted, escaped string literal
                    // that is safe to place inside the alert call.
                    if ( checkReuslt != "1" )
                    {
                        ( (HtmlUIForm)pForm ).Chromium.Browser.GetFrame( "main" ).ExecuteJavaScript( "alert(" + JsonConvert.ToString( "中文表头读取失败，导入失败!" ) + ")" );

                        return;
                    }

                    // Data starts on the row after the first row; rows NPOI reports as absent are
                    // skipped entirely.
                    for ( int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++ )
                    {
                        IRow item = sheet.GetRow( i );

                        if ( item == null )
                        {
                            continue;
                        }

                        JArray x = new JArray();

                        // Missing cells are skipped rather than given placeholders, so a blank
                        // cell shifts later values one slot left in the row array.
                        for ( int j = item.FirstCellNum; j <= lastCellIndex; j++ )
                        {
                            ICell cell = item.GetCell( j );

                            if ( cell == null )
                            {
                                continue;
                            }

                            // 场景
                            if ( j == 0 )
                            {
                                // The scene column is read in the header check but never sent.
                                continue;
                            }

                            // 测试步骤
                            if ( j == 1 )
                            {
                                JArray steps = new JArray();

                                // Empty pieces are removed, so "打开|登录||退出" becomes the three steps
                                // 打开, 登录 and 退出.
                                string[] stepList = cell.ToString().Trim().Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries );

                                foreach ( string step in stepList )
                                {
                                    steps.Add( step );
                                }

                                x.Add( steps );

                                continue;
                            }

                            // 预期结果
                            if ( j == 6 )
                            {
                                // Maps the expected-result text: 成功 gives "1", 失败 gives "0", and 无
                                // or any other text gives "".
                                string result = cell.ToString().Trim();

                                if ( result == "无" )
                                {
                                    x.Add( "" );
                                }
                                else if ( result == "成功" )
                                {
                                    x.Add( "1" );
                                }
                                else if ( result == "失败" )
                                {
                                    x.Add( "0" );
                                }
                                else
                                {
                                    x.Add( "" );
                                }

                                continue;
                            }

                            // Columns 2 to 5 (SOP, RF type, RF name, send content) are added as
                            // trimmed text.
                            string xx = cell.ToString().Trim();

                            x.Add( xx );
                        }

                        // The padding keeps every row at the seven-column shape. For a four-column
                        // sheet, a row ends as [steps, SOP, type, "", "无", ""]: an empty name, "无"
                        // for content and an empty expected result.
                        if ( missingName == 1 )
                        {
                            x.Add( "" );
                        }

                        if ( missingContent == 1 )
                        {
                            x.Add( "无" );
                            x.Add( "" );
                        }

                        allRow.Add( x );
                    }

                    JObject request = new JObject();

                    request[ "UserId" ] = PublicData.Instance.InitData.Userid;
                    // Table is a JSON string, not a nested array, so the row data is encoded twice
                    // inside the request body.
                    request[ "Table" ] = JsonConvert.SerializeObject( allRow, Newtonsoft.Json.Formatting.None );

                    string requestJson = JsonConvert.SerializeObject( request, Newtonsoft.Json.Formatting.None );

                    // Success is judged only by a non-empty response body; its content is not
                    // inspected.
                    string response = HttpUtil.SendHttpPost( SystemPara.WTBotUrl + "/api/keyword/import", requestJson, 30000 );

                    if ( response.Length == 0 )
                    {
                        MessageBox.Show( "服务器无响应" );

                        errorTip = "服务器无响应";
                    }
                    else
                    {
                        imporeSuc = true;
                    }

                    jsonX[ "Success" ] = imporeSuc;
                    jsonX[ "Message" ] = errorTip;

                    // The operation is logged once the request has been made, whether or not the
                    // server answered.
                    OperationLog.AddOperationLog( OperationType.TIANJIE, OperationContent.SIYOUZHISHIKU, "" );

                    ( (HtmlUIForm)pForm ).Chromium.Browser.GetFrame( "main" ).ExecuteJavaScript( "importKeywordCallback(" + jsonX?.ToString() + ")" );
                }
                catch ( Exception err )
                {
                    // Errors raised after the header check show the full exception text and skip
                    // the page callback.
                    MessageBox.Show( "导入失败，" + err.ToString() );
                }
            }
        }
    }
}

/*
 * Turns bracketed emoticon codes in chat text into HTML image tags, and exports chat records to an
 * Excel file the user picks. The emoticon helper finds codes with a regular expression and returns
 * the unchanged text if anything throws. The export handler is called from the browser page with a
 * parameter string. It asks for a save path, then queues both values as one named task on the
 * shared background thread.
 */
using IxreDor.Common;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Media;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote.Event;
using Chromium.Remote;
using System.Timers;

namespace IxreDor.BusinessLogic
{
    public partial class GetChatBLL : JSObject
    {
        #region 释义表情
        /// <summary>
        /// 把140表情替换成Html可以识别的格式
        /// </summary>
        /// <param name="contentOld"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]

        static private string GetEmoticonsContent(string contentOld)
        {
            string strReturn = contentOld;
            try
            {
                // Matches a brace pair around one or more uppercase letters or digits, such as {5}
                // or {A1}.
                Regex regex = new Regex("(\\{[A-Z0-9]{1,}\\})");
                if (regex.IsMatch(strReturn))//微信表情字符
                {
                    MatchCollection mc = regex.Matches(strReturn);
                    if (mc.Count > 0)
                    {
                        for (int i = 0; i < mc.Count; i++)
                        {
                            int number = 19;
                            string strTemp = mc[i].ToString().Replace("{", "").Replace("}", "");
                            // TryParse sets number to 0 on failure, so the b check keeps a code
                            // like {A1} from passing as 0, while {5} parses to 5 and is converted.
                            bool b = int.TryParse(strTemp, out number);
                            if (number < 18 && b)//微信表情
                            {
                                // Enum.Parse turns the numeric text into its FaceType name, and
                                // the file name is built as image plus that name plus .gif.
                                string imagename = "image" + (Enum.Parse(typeof(CommonEnum.FaceType), strTemp)).ToString() + ".gif";
                                string strNewValue = @"<img src=" + imagename + @" />";
                                // Replace swaps every occurrence at once, so a later match of the
                                // same code finds nothing left to change.
                                strReturn = strReturn.Replace(mc[i].ToString(), strNewValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("Emoji翻译有误", ex);
                return contentOld;
            }
            return strReturn;
        }

        #endregion

        #region 批量导出Excel聊天记录
        /// <summary>
        /// 批量导出聊天记录为Excel文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        // 先导出为Excel文档
        private void talkexcelallGao(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // 先选保存的文件
            SaveFileDialog sfd = new SaveFileDialog();
            string FileName = "Excel" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";
            // 文档名赋值
            sfd.FileName = FileName;
            sfd.Filter = "(*.xlsx)|*.xlsx";
            string FilePath = "";
            // If the dialog is not confirmed, FilePath keeps its empty value and the task below
            // still gets queued with it.
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // 保存文件的完整路径
                FilePath = sfd.FileName;
            }

            string strPara = ((object)e.Arguments[0]).ToString();
            // 后台线程导出
            ModThreadBack modTask = new ModThreadBack();
            modTask.TaskName = "SetWeixinExcelGaoMessage";
            modTask.Para = strPara;
            modTask.Para1 = FilePath;
            // The data string and target path travel together in the one task object added here.
            PublicData.Instance._SystemBackgroundThread.AddTask(modTask);
        }
        #endregion

    }
}

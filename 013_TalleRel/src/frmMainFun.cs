/*
 * Holds more handlers for global functions that the form exposes to page script. One handler opens
 * the browser's developer tools. The other saves a chart image that the page sends as a base64 PNG
 * data URL: it decodes the image, accepts only four known chart names, asks for a path, writes the
 * bytes, opens the file and reports failures back to the page.
 */
using Chromium;
using Chromium.Remote.Event;
using TalleRel.BusinessLogic;
using TalleRel.Common;
using TalleRel.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;


namespace TalleRel
{
    partial class frmMain
    {
        /// <summary>
        /// 显示开发者工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            if (this != null)
            {
                this.ShowDevTools();
            }
        }


        /// <summary>
        /// 将echarts图片保存到本地
        /// </summary>
        private void SaveEchartsImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The arguments are the data URL, a file-name prefix and the chart name, in that
            // order; the chart name is the third argument even though it is read before the
            // second.
            if (e.Arguments.Length != 3)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }
            string imgbase64 = e.Arguments[0].ToString();
            string chartid = e.Arguments[2].ToString();
            string filename = e.Arguments[1].ToString();
            string strtitle = "";
            byte[] _imgbytes = null;
            try
            {
                // Strips the data-URL header and turns spaces back into plus signs; for example,
                // "data:image/png;base64,AB C" becomes "AB+C".
                imgbase64 = imgbase64.Replace("data:image/png;base64,", "");
                imgbase64 = imgbase64.Replace(" ", "+");//有的base64字符串 传过来空格的  需要替换成加号
                // Invalid base64 throws, and the exception is swallowed, leaving _imgbytes null,
                // which the check below reports as an error.
                _imgbytes = Convert.FromBase64String(imgbase64); //转为字节数组
            }
            catch (Exception ex)
            {

            }
            if (_imgbytes == null)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }


            // Only these four chart names are accepted, each becoming the title; any other name
            // ends with an error.
            if (chartid == "访客统计")
            {
                strtitle = "访客统计";
            }
            else if (chartid == "对话统计")
            {
                strtitle = "对话统计";
            }
            else if (chartid == "对话类别饼状图统计")
            {
                strtitle = "对话类别饼状图统计";
            }
            else if (chartid == "访客来源统计")
            {
                strtitle = "访客来源统计";
            }
            else
            {
                strtitle = "";
            }
            if (string.IsNullOrEmpty(strtitle))
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }

            SaveFileDialog dialog;
            dialog = new SaveFileDialog();//使用这个类，新建一个对话框。

            dialog.Filter = "png|*.png";//设置保存格式。
            // The prefix and the title are joined without a separator; for example, "report" and
            // "访客统计" give "report访客统计".
            dialog.FileName = filename + strtitle;//设置默认文件标题
            try
            {
                if (dialog.ShowDialog() == DialogResult.OK)//判断对话框是否是单击了“确定”。
                {
                    string filename1 = dialog.FileName;//取得保存路径及文件名。

                    using (FileStream fs = new FileStream(filename1, FileMode.Create))
                    {
                        fs.Write(_imgbytes, 0, _imgbytes.Length);//以流的形式保存methodresult，注意这里有两个参数。

                    }
                    // Opens the saved image with the shell's default program.
                    Process.Start(filename1);

                }
            }
            catch (Exception ex)
            {
                ((ChromiumBrowser)this.Chromium).Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("保存失败") + ")");//执行js
            }

        }

    }
}

/*
 * Two handlers are called from the embedded browser's script bridge. One reads one column from
 * every row of a local SQLite query and sends the rows back to a page frame as JSON inside a
 * JavaScript call. The other asks the user for a save path and queues a background task carrying
 * that path and the first script argument.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;

using IxreDor.Common;
using IxreDor.Model;
using System.Windows.Forms;

namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// 客户端与网页互相通信的类
    /// </summary>
    public partial class GetChatBLL : JSObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getTypePhone(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The database file path combines the current site ID with a suffix, so each site
            // reads its own file.
            string strDataPath = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0x311E), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0x2F66));
            // If the query returns no rows, the list stays empty and an empty JSON array is still
            // sent to the page.
            List<Chat> list = new List<Chat>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0x4C88) + strDataPath))
                {
                    connection.Open();
                    // The transaction only wraps a read, and it is committed once the reader has
                    // closed.
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SQLiteCommand command = new SQLiteCommand(connection))
                        {
                            command.CommandText = string.Format(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xD4CE), new object[0]);
                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    Chat model = new Chat();
                                    // Only devbrand is filled, so every other Chat property is
                                    // serialized with its default value.
                                    model.devbrand = reader[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xD54E)].ToString();
                                    list.Add(model);
                                }
                            }
                        }
                        transaction.Commit();
                    }
                }
                // The script runs only after all rows are read, because any earlier exception
                // skips this call.
                pForm.Chromium.Browser.GetFrame(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0x130C)).ExecuteJavaScript(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xD570) + Newtonsoft.Json.JsonConvert.SerializeObject(list) + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0x136E));
            }
            catch (Exception exception)
            {
                ErrorLog.AddDebug(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xAD14), exception);
                // Rethrowing passes the failure back to the caller of the bridge handler after it
                // is logged.
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void talkexcelall(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var save = new SaveFileDialog();
            string name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xD590) + DateTime.Now.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xD59C)) + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xD5BC);
            save.FileName = name;
            save.Filter = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0xD5C8);
            string path = "";

            // If the dialog is cancelled, path stays empty and the task is still queued with an
            // empty Para1.
            if (save.ShowDialog() == DialogResult.OK)
            {
                path = save.FileName;
            }
            // The call needs at least one argument, or the indexing throws.
            string goid = e.Arguments[0].ToString(); //搜索开头的goid
            var modThread = new ModThreadBack();
            modThread.TaskName = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(0x10BE);
            modThread.Para = goid;
            modThread.Para1 = path;
            // The handler returns at once, and the export runs on the shared background thread.
            PublicData.Instance._SystemBackgroundThread.AddTask(modThread);
        }
    }

}

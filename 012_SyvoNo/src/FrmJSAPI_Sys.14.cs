/*
 * Wraps open and save dialogs for importing and exporting quick-reply spreadsheets, returning the
 * chosen path, a cancel flag and, for one import path, a format flag through ref parameters. Three
 * small predicates match quick-reply items by title and parent id, or test whether a JSON token is
 * the child of an array entry.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace SyvoNo
{
    internal partial class FrmJSAPI_Sys
    {
        private void SelectImportFile(ref string foldPath, ref bool flgIsxls, ref bool isCancel)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();

            dlg.Filter = "Excel File(*.xls)|*.xls|Excel File(*.xlsx)|*.xlsx";
            // On cancel, isCancel is set, foldPath keeps its incoming value and the file is never
            // opened.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                foldPath = dlg.FileName;
            else
            {
                isCancel = true;
                return;
            }

            string strHead;

            strHead = "";

            // Reads the first two bytes and joins their decimal values as text, e.g. bytes 80 and
            // 75 give "8075". A read failure on a file shorter than two bytes is swallowed,
            // leaving strHead partial or empty.
            using (FileStream fs = new FileStream(foldPath, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                try
                {
                    byte bt;

                    bt = br.ReadByte();
                    strHead = bt.ToString();

                    bt = br.ReadByte();
                    strHead = strHead + bt.ToString();
                }
                catch (Exception)
                {
                }
            }

            // Any other header leaves flgIsxls at its incoming value.
            if (strHead == "8075")
                flgIsxls = false;
            else if (strHead == "208207")
                flgIsxls = true;
        }

        private void SelectXlsxImportFile(ref string foldPath, ref bool isCancel)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();

            dlg.Filter = "Excel File(*.xlsx)|*.xlsx|Excel File(*.xls)|*.xls";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                foldPath = dlg.FileName;
            else
                isCancel = true;
        }

        private void SelectExportFile(ref string foldPath, ref bool isCancel)
        {
            var dlg = new System.Windows.Forms.SaveFileDialog();

            dlg.Filter = "Excel File(*.xls)|*.xls";

            DateTime dtNow = new DateTime();

            dtNow = DateTime.Now;

            // The suggested file name's prefix depends on the main app version, and the timestamp
            // parts are not zero-padded.
            if (LRPara.MainAppVersion.StartsWith("7.10"))
                dlg.FileName = "粉丝通快捷回复 " + dtNow.ToString("yyyy年M月d日H时m分") + ".xls";
            else
                dlg.FileName = "商务通快捷回复 " + dtNow.ToString("yyyy年M月d日H时m分") + ".xls";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                foldPath = dlg.FileName;
            else
                isCancel = true;
        }

        private bool IsTypeItem(QuickReply p, string strTypeName, int bigid)
        {
            return p.title == strTypeName && p.parentid == bigid;
        }

        private bool IsParryTypeItem(QuickReply p, string strTypeName)
        {
            // Only the text after the last '/' is compared, and a name without '/' is compared
            // whole.
            string[] arrNames = strTypeName.Split(new char[] { '/' });

            return p.title == arrNames[arrNames.Length - 1] && ((Newtonsoft.Json.Linq.JObject)parryid).ContainsKey(p.parentid.ToString());
        }

        private bool IsChildOf(Newtonsoft.Json.Linq.JToken x, Newtonsoft.Json.Linq.JArray tmpQuickLists, int i)
        {
            // Both ids are compared as strings, so they match only when their text forms are
            // identical.
            return x["parentid"].ToString() == tmpQuickLists[i]["id"].ToString();
        }
    }
}

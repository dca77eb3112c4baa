namespace TalleRel
{
    // Members of frmMain that 013's frmMain.cs uses and no 013 file holds (its designer part is not in the repo):
    // the designer container and the folder-dialog result/delegate of SelectDirUrlMainData.
    public partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;
        private string m_SelectDirPath;
        delegate void DeleSelectDir();
    }
}

namespace TalleRel.BusinessLogic
{
    // The owning form that HistoricalRecordBLL's constructor stores and its handlers answer through.
    public partial class HistoricalRecordBLL { private frmMain pForm; }

    // Called by HomeDataBLL.RunUploadFilesThread each time the home page object is made. Nothing in the repo says
    // what it uploads or where to (no file list, no address, no caller that queues a file), so RunThread has
    // nothing to run.
    internal class UploadFilesThread
    {
        internal static readonly UploadFilesThread Instance = new UploadFilesThread();

        internal void RunThread() { }
    }
}

using Chromium;
using Chromium.Remote.Event;
using ZalneZo.BeeFull.Manager;
using ZalneZo.BeeGlobalCommon;
using Net.HtmlUI.ChromiumCore;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Core;
using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {
        /// <summary>
        /// Builds the bridge object for the embedded page: each Bind publishes one handler to
        /// script under the given name, and every handler forwards its work to the main window
        /// passed in here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Keyword(frmMain parentForm)
        {
            // Must be set before any handler can run, since every handler calls into pForm from a
            // background thread or the thread pool.
            this.pForm = parentForm;
            base.Bind("GetAllIncludeKeyword", new CfrV8HandlerExecuteEventHandler(this.GetAllIncludeKeyword));
            base.Bind("TemplateDownload", new CfrV8HandlerExecuteEventHandler(this.TemplateDownload));
            base.Bind("GetSettingCategories", new CfrV8HandlerExecuteEventHandler(this.GetSettingCategories));
            base.Bind("UpdateCategories", new CfrV8HandlerExecuteEventHandler(this.UpdateCategories));
            base.Bind("AddSettingCategories", new CfrV8HandlerExecuteEventHandler(this.AddSettingCategories));
            base.Bind("DeleteCategories", new CfrV8HandlerExecuteEventHandler(this.DeleteCategories));
            base.Bind("GetKeyword", new CfrV8HandlerExecuteEventHandler(this.GetKeyword));
            base.Bind("GetKeywordAll", new CfrV8HandlerExecuteEventHandler(this.GetKeywordAll));
            base.Bind("GetPubkeywordSiteid", new CfrV8HandlerExecuteEventHandler(this.GetPubkeywordSiteid));
            base.Bind("GetPubkeywordSiteidList", new CfrV8HandlerExecuteEventHandler(this.GetPubkeywordSiteidList));
            base.Bind("GetOpenKeyword", new CfrV8HandlerExecuteEventHandler(this.GetOpenKeyword));
            base.Bind("BatchOpenKeyWord", new CfrV8HandlerExecuteEventHandler(this.BatchOpenKeyWord));
            base.Bind("GetKeywordLog", new CfrV8HandlerExecuteEventHandler(this.GetKeywordLog));
            base.Bind("BatchKeyWord", new CfrV8HandlerExecuteEventHandler(this.BatchKeyWord));
            base.Bind("BatchDeleteKeyWord", new CfrV8HandlerExecuteEventHandler(this.BatchDeleteKeyWord));
            base.Bind("BatchOpenPubKeyword", new CfrV8HandlerExecuteEventHandler(this.BatchOpenPubKeyword));
            base.Bind("BatchClosePubKeyword", new CfrV8HandlerExecuteEventHandler(this.BatchClosePubKeyword));
            base.Bind("GetreKeywordCount", new CfrV8HandlerExecuteEventHandler(this.GetreKeywordCount));
            base.Bind("GetNoAnswers", new CfrV8HandlerExecuteEventHandler(this.GetNoAnswers));
            base.Bind("DeleteNoAnswers", new CfrV8HandlerExecuteEventHandler(this.DeleteNoAnswers));
            base.Bind("GetPubCategories", new CfrV8HandlerExecuteEventHandler(this.GetPubCategories));
            base.Bind("GetPubCategoriesSpeech", new CfrV8HandlerExecuteEventHandler(this.GetPubCategoriesSpeech));
            base.Bind("AddPubCategoriesSpeech", new CfrV8HandlerExecuteEventHandler(this.AddPubCategoriesSpeech));
            base.Bind("EditPubCategoriesGeneralSpeech", new CfrV8HandlerExecuteEventHandler(this.EditPubCategoriesGeneralSpeech));
            base.Bind("EditPubCategoriesGeneralSpeechNew", new CfrV8HandlerExecuteEventHandler(this.EditPubCategoriesGeneralSpeechNew));
            base.Bind("AddKeyword", new CfrV8HandlerExecuteEventHandler(this.AddKeyword));
            base.Bind("UpdatePubCategories", new CfrV8HandlerExecuteEventHandler(this.UpdatePubCategories));
            base.Bind("DeleteKeyword", new CfrV8HandlerExecuteEventHandler(this.DeleteKeyword));
            base.Bind("SearchKeyWord", new CfrV8HandlerExecuteEventHandler(this.SearchKeyWord));
            base.Bind("UpdateKeyword", new CfrV8HandlerExecuteEventHandler(this.UpdateKeyword));
            base.Bind("ChangePubCategories", new CfrV8HandlerExecuteEventHandler(this.ChangePubCategories));
            base.Bind("ImportKeyword", new CfrV8HandlerExecuteEventHandler(this.ImportKeyword));
            base.Bind("NewsImportKeyword", new CfrV8HandlerExecuteEventHandler(this.NewsImportKeyword));
            base.Bind("ExportKeyword", new CfrV8HandlerExecuteEventHandler(this.ExportKeyword));
            base.Bind("ImportToLearn", new CfrV8HandlerExecuteEventHandler(this.ImportToLearn));
            base.Bind("GetBaiDuQieCi", new CfrV8HandlerExecuteEventHandler(this.GetBaiDuQieCi));
            base.Bind("DelClosepubKeyword", new CfrV8HandlerExecuteEventHandler(this.DelClosepubKeyword));
            base.Bind("AddClosepubKeyword", new CfrV8HandlerExecuteEventHandler(this.AddClosepubKeyword));
            base.Bind("BatchCloseKeyWord", new CfrV8HandlerExecuteEventHandler(this.BatchCloseKeyWord));
            // "BatchOpenKeyWord" is already bound above, so this second Bind registers the same
            // name and handler again; keep both names identical if either line is changed.
            base.Bind("BatchOpenKeyWord", new CfrV8HandlerExecuteEventHandler(this.BatchOpenKeyWord));
            base.Bind("GetPubCategoriesList", new CfrV8HandlerExecuteEventHandler(this.GetPubCategoriesList));
            base.Bind("UpdatekeyWordLogstate", new CfrV8HandlerExecuteEventHandler(this.UpdatekeyWordLogstate));
            base.Bind("DeleteKeywordLog", new CfrV8HandlerExecuteEventHandler(this.DeleteKeywordLog));
            base.Bind("BatchDeleteKeywordLog", new CfrV8HandlerExecuteEventHandler(this.BatchDeleteKeywordLog));
            base.Bind("GetFenZhiList", new CfrV8HandlerExecuteEventHandler(this.GetFenZhiList));
            base.Bind("DeletePubSiteCategoriesSpeech", new CfrV8HandlerExecuteEventHandler(this.DeletePubSiteCategoriesSpeech));
            base.Bind("ChangeListCategories", new CfrV8HandlerExecuteEventHandler(this.ChangeListCategories));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetBaiDuQieCi(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The page may call with no arguments; that case does nothing and sends no reply.
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            // Calling ToString on the first argument assumes it is not null; an empty string is
            // ignored and no request is started.
            if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string text = e.Arguments[0].ToString();
                try
                {
                    // StartNew returns at once, so this try/catch only covers scheduling the task;
                    // an exception thrown inside ZoneGetGetBaiDuQieCi stays on the unobserved task
                    // and is never logged here.
                    Task.Factory.StartNew(delegate
                    {
                        this.pForm.ZoneGetGetBaiDuQieCi(text);
                    });
                }
                catch (Exception ex)
                {
                    LogUtils.Error("通过百度切词返回词为空发生错误！", ex);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetFenZhiList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Takes no arguments, so any arguments the page sends are ignored; the result is
                // produced by ResponseGetFenZhiList rather than returned to the caller.
                Task.Factory.StartNew(delegate
                {
                    this.pForm.ResponseGetFenZhiList();
                });
            }
            catch (Exception ex)
            {
                LogUtils.Error("获取发布站分支列表数据错误！", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetNoAnswers(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The three handlers that follow share one pattern: return silently on a missing or
            // empty first argument, otherwise pass it unchanged as a string to the main window on
            // a task.
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    // The argument is copied into a local before the lambda so that the task does
                    // not read e after the handler has returned.
                    string newpara = e.Arguments[0].ToString();
                    Task.Factory.StartNew(delegate
                    {
                        this.pForm.ResponseGetNoAnswers(newpara);
                    });
                    // These explicit returns have the same effect as falling through, because
                    // nothing follows the if block.
                    return;
                }
                catch (Exception ex)
                {
                    LogUtils.Error("获取不达标词库数据错误！", ex);
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteNoAnswers(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    string para = e.Arguments[0].ToString();
                    // Deletion runs asynchronously with no result given back here, so the page
                    // cannot learn from this call whether it succeeded.
                    Task.Factory.StartNew(delegate
                    {
                        this.pForm.DeleteNoAnswers(para);
                    });
                }
                catch (Exception ex)
                {
                    LogUtils.Error("删除不达标词库数据错误！", ex);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetKeyword(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike the handlers above, this one checks only Length and not for a null Arguments
            // array, so a null array throws rather than returning.
            if (e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                return;
            }
            string value = e.Arguments[0].ToString();
            // Uses the thread pool instead of a Task; the keyword string goes to AsynGetKeyword as
            // the state object, and that method must cast it back to a string.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsynGetKeyword), value);
        }

        /// <summary>
        /// The main window that all handlers delegate to; it is set only in the constructor.
        /// </summary>
        private frmMain pForm;
    }

}

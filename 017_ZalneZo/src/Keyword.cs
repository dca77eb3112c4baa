/*
 * Exposes a set of named functions to JavaScript running in the embedded Chromium page and routes
 * each call to work on the parent main form. The constructor registers every function name with
 * the ChromiumFX handler that should run when the page calls it. Each handler shown checks that
 * the call carries a usable first argument, copies it into a local string, and hands the real work
 * to a background thread through Task.Factory.StartNew or ThreadPool.QueueUserWorkItem. The
 * handler thread never waits for that work, so no result is returned to the script from here.
 * Failures caught in the handlers are written through MyDebug.debug.
 */
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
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
        /// Builds the bridge object for one main form; the form must be supplied before the page
        /// calls any function, because every handler below reaches it through pForm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Keyword(frmMain parentForm)
        {
            // Stored first so that any handler fired after registration already has the form it
            // forwards work to.
            this.pForm = parentForm;
            // Each AddFunction call publishes a script-visible name, and the Execute subscription
            // decides which C# method answers it; the name and the method need not match.
            base.AddFunction("GetAllIncludeKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.GetAllIncludeKeyword);
            base.AddFunction("TemplateDownload").Execute += new CfrV8HandlerExecuteEventHandler(this.TemplateDownload);
            base.AddFunction("GetSettingCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.GetSettingCategories);
            base.AddFunction("UpdateCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdateCategories);
            base.AddFunction("AddSettingCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.AddSettingCategories);
            base.AddFunction("DeleteCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.DeleteCategories);
            base.AddFunction("GetKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.GetKeyword);
            base.AddFunction("GetKeywordAll").Execute += new CfrV8HandlerExecuteEventHandler(this.GetKeywordAll);
            base.AddFunction("GetPubkeywordSiteid").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPubkeywordSiteid);
            base.AddFunction("GetPubkeywordSiteidList").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPubkeywordSiteidList);
            base.AddFunction("GetOpenKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.GetOpenKeyword);
            // Several script names share one handler: BatchKeyWord, BatchOpenKeyWord and
            // BatchOpenPubKeyword all run BatchOpenPubKeyword, so a change there affects every one
            // of those names.
            base.AddFunction("BatchOpenKeyWord").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchOpenPubKeyword);
            base.AddFunction("GetKeywordLog").Execute += new CfrV8HandlerExecuteEventHandler(this.GetKeywordLog);
            base.AddFunction("BatchKeyWord").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchOpenPubKeyword);
            base.AddFunction("BatchDeleteKeyWord").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchDeleteOrderKeyWord);
            base.AddFunction("BatchOpenPubKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchOpenPubKeyword);
            base.AddFunction("BatchClosePubKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchClosePubKeyword);
            base.AddFunction("GetreKeywordCount").Execute += new CfrV8HandlerExecuteEventHandler(this.GetreKeywordCount);
            base.AddFunction("GetNoAnswers").Execute += new CfrV8HandlerExecuteEventHandler(this.GetNoAnswers);
            base.AddFunction("DeleteNoAnswers").Execute += new CfrV8HandlerExecuteEventHandler(this.DeleteNoAnswers);
            base.AddFunction("GetPubCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPubCategories);
            base.AddFunction("GetPubCategoriesSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPubCategoriesSpeech);
            base.AddFunction("AddPubCategoriesSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.AddPubCategoriesSpeech);
            base.AddFunction("EditPubCategoriesGeneralSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.EditPubCategoriesGeneralSpeech);
            base.AddFunction("EditPubCategoriesGeneralSpeechNew").Execute += new CfrV8HandlerExecuteEventHandler(this.EditPubCategoriesGeneralSpeechNew);
            base.AddFunction("AddKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.AddKeyword);
            base.AddFunction("UpdatePubCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdatePubCategories);
            base.AddFunction("DeleteKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.DeleteKeyword);
            base.AddFunction("SearchKeyWord").Execute += new CfrV8HandlerExecuteEventHandler(this.SearchKeyWord);
            base.AddFunction("UpdateKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdateKeyword);
            base.AddFunction("ChangePubCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.ChangePubCategories);
            base.AddFunction("ImportKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.ImportKeyword);
            // The script name NewsImportKeyword is answered by NewImportKeyword, and the lines
            // that follow map BatchCloseKeyWord onto BatchClosePubKeyword, so renaming a handler
            // means checking every registration that points at it.
            base.AddFunction("NewsImportKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.NewImportKeyword);
            base.AddFunction("ExportKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.ExportKeyword);
            base.AddFunction("ImportToLearn").Execute += new CfrV8HandlerExecuteEventHandler(this.ImportToLearn);
            base.AddFunction("GetBaiDuQieCi").Execute += new CfrV8HandlerExecuteEventHandler(this.GetBaiDuQieCi);
            base.AddFunction("DelClosepubKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.DelClosepubKeyword);
            base.AddFunction("AddClosepubKeyword").Execute += new CfrV8HandlerExecuteEventHandler(this.AddClosepubKeyword);
            base.AddFunction("BatchCloseKeyWord").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchClosePubKeyword);
            base.AddFunction("BatchOpenKeyWord").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchOpenPubKeyword);
            base.AddFunction("GetPubCategoriesList").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPubCategoriesList);
            base.AddFunction("UpdatekeyWordLogstate").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdatekeyWordLogstate);
            base.AddFunction("DeleteKeywordLog").Execute += new CfrV8HandlerExecuteEventHandler(this.DeleteKeywordLog);
            base.AddFunction("BatchDeleteKeywordLog").Execute += new CfrV8HandlerExecuteEventHandler(this.BatchDeleteKeywordLog);
            base.AddFunction("GetFenZhiList").Execute += new CfrV8HandlerExecuteEventHandler(this.GetFenZhiList);
            base.AddFunction("DeletePubSiteCategoriesSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.DeletePubSiteCategoriesSpeech);
            base.AddFunction("ChangeListCategories").Execute += new CfrV8HandlerExecuteEventHandler(this.ChangeListCategories);
        }

        /// <summary>
        /// Takes a piece of text from the page and runs a SegmentWordContext on it in the
        /// background, giving the context this instance as its owner.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetBaiDuQieCi(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A call with no arguments is ignored silently, and the page gets no error back.
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            // An empty first argument is also ignored; only non-empty text starts a background
            // task.
            if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string text = e.Arguments[0].ToString();
                try
                {
                    // The text and this instance are captured by the delegate, so the context runs
                    // on a pool thread after this handler has already returned to the page.
                    Task.Factory.StartNew(delegate
                    {
                        new SegmentWordContext { text = text, owner = this }.Run();
                    });
                }
                catch (Exception ex)
                {
                    MyDebug.debug("通过百度切词返回词为空发生错误！", ex);
                }
            }
        }

        /// <summary>
        /// Takes no arguments from the page and asks the main form to handle the request on a
        /// background task, returning at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetFenZhiList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The form method runs on a pool thread rather than on the thread that delivered
                // the script call.
                Task.Factory.StartNew(delegate
                {
                    this.pForm.ResponseGetFenZhiList();
                });
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取发布站分支列表数据错误！", ex);
            }
        }

        /// <summary>
        /// Forwards the page's first argument, unchanged as a string, to the form's
        /// ResponseGetNoAnswers on a background task; empty or missing arguments end the call with
        /// no action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetNoAnswers(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    // The argument is copied to a local string before StartNew, so the task works
                    // from this copy rather than from the event arguments.
                    string newpara = e.Arguments[0].ToString();
                    Task.Factory.StartNew(delegate
                    {
                        this.pForm.ResponseGetNoAnswers(newpara);
                    });
                    return;
                }
                catch (Exception ex)
                {
                    MyDebug.debug("获取不达标词库数据错误！", ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Same pattern as GetNoAnswers, but the string goes to the form's DeleteNoAnswers; the
        /// page is not told whether the work succeeded.
        /// </summary>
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
                    // Queued and not awaited, so two quick calls from the page can run their
                    // delete work at the same time on different pool threads.
                    Task.Factory.StartNew(delegate
                    {
                        this.pForm.DeleteNoAnswers(para);
                    });
                }
                catch (Exception ex)
                {
                    MyDebug.debug("删除不达标词库数据错误！", ex);
                }
            }
        }

        /// <summary>
        /// Passes the page's first argument to AsynGetKeyword on a thread-pool thread, using the
        /// work item's state object rather than a closure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetKeyword(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Ends the call when there are no arguments or the first one is empty, so
            // AsynGetKeyword is only queued with a non-empty string.
            if (e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                return;
            }
            string value = e.Arguments[0].ToString();
            // The string arrives in AsynGetKeyword as the object parameter of the WaitCallback, so
            // that method has to cast it back to string.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsynGetKeyword), value);
        }

        /// <summary>
        /// The main form that all handlers forward their work to; set once in the constructor and
        /// only read afterwards in the code here.
        /// </summary>
        private frmMain pForm;
    }

}

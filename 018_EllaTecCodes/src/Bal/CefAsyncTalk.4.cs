/*
 * Handlers for calls from a Chromium V8 JavaScript context; each one reads its inputs from the
 * event arguments and answers with a string return value. GetNMAMAuthInfo looks up an item in the
 * shared AsApplication.SwtTaskList and returns its data as compact JSON. The data-file handlers
 * share the SystemPara.LocalDataPath folder: SaveDataFile stores content under a new GUID name,
 * GetDataFilePage lists names with their contents page by page, and DeleteDataFile removes a file
 * by one of those names. Caught exceptions are logged through ErrorLog, and the JavaScript side
 * gets a fallback text or an empty JSON array.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
  public partial class CefAsyncTalk : JSObject
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetNMAMAuthInfo(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      // Starts as an empty array, so JavaScript always receives valid JSON ("[]") when arguments
      // are missing, the lookup finds nothing, or an exception is caught.
      JArray jarray = new JArray();
      if (e.Arguments.Length != 0)
      {
        try
        {
          string key = e.Arguments[0].StringValue;
          // With only one argument this index read throws; the catch logs it and the empty array
          // is returned.
          string code = e.Arguments[1].StringValue;
          ModSwtPoolSyncItem item = (ModSwtPoolSyncItem) AsApplication.SwtTaskList.Get(key, code);
          // An item that is null or has empty Data leaves the result as "[]" rather than failing.
          if (item != null && !string.IsNullOrEmpty(item.Data))
            jarray = BelnoRix.ToJArray(item.Data, true);
        }
        catch (Exception ex)
        {
          ErrorLog.AddErrorLog(ex, this.GetText(636058));
        }
      }
      e.SetReturnValue(CfrV8Value.CreateString(jarray.ToString(Formatting.None)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void QueueTask1(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      // With no argument or a null string the handler returns at once and sets no return value.
      if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
        return;
      // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(this.RunTask1), e.Arguments[0].StringValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void QueueTask2(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
        return;
      // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(this.RunTask2), e.Arguments[0].StringValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void QueueTask3(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
        return;
      // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(this.RunTask3), e.Arguments[0].StringValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void QueueTask4(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
        return;
      // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(this.RunTask4), e.Arguments[0].StringValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GetSystemName(object sender, CfrV8HandlerExecuteEventArgs e) => e.SetReturnValue(CfrV8Value.CreateString(AsApplication.SystemSettingInfo.Name));

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GetWorkshopName(object sender, CfrV8HandlerExecuteEventArgs e) => e.SetReturnValue(CfrV8Value.CreateString(AsApplication.SystemSettingInfo.Workshop));

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void QueueTask5(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
        return;
      // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(this.RunTask5), e.Arguments[0].StringValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void QueueTask6(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
        return;
      // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(this.RunTask6), e.Arguments[0].StringValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SaveDataFile(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      try
      {
        // Exactly one non-null string argument is required; anything else returns a fixed text
        // instead of a file name.
        if (e.Arguments.Length != 1 || e.Arguments[0].StringValue == null)
        {
          e.SetReturnValue(CfrV8Value.CreateString(this.GetText(23618)));
          return;
        }
        string content = e.Arguments[0].StringValue;
        // The "N" format gives 32 hex digits with no hyphens, which becomes the base name that
        // GetDataFilePage reports and DeleteDataFile matches.
        string fileName = Guid.NewGuid().ToString("N");
        // The file is written only when the content contains both marker texts, but the generated
        // name is returned either way.
        if (content.Contains(this.GetText(335946)) && content.Contains(this.GetText(335972)))
          File.WriteAllText(SystemPara.LocalDataPath + this.GetText(27296) + fileName + this.GetText(335988), content);
        e.SetReturnValue(CfrV8Value.CreateString(fileName));
      }
      catch (Exception ex)
      {
        ErrorLog.AddErrorLog(ex, this.GetText(635356));
        e.SetReturnValue(CfrV8Value.CreateString(this.GetText(638454)));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeleteDataFile(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      try
      {
        if (e.Arguments.Length != 1 || e.Arguments[0].StringValue == null)
        {
          e.SetReturnValue(CfrV8Value.CreateString(this.GetText(23618)));
          return;
        }
        string name = e.Arguments[0].StringValue;
        // Only the top level of the folder is searched, in the order Directory.GetFiles returns.
        string[] files = Directory.GetFiles(SystemPara.LocalDataPath);
        if (files.Length != 0)
        {
          for (int index = 0; index < files.Length; ++index)
          {
            string file = files[index];
            string extension = Path.GetExtension(file);
            // Files whose extension is not one of the four accepted ones are skipped, so other
            // files in the folder are never deleted.
            if (extension != this.GetText(238398) && extension != this.GetText(152642) && extension != this.GetText(638488) && extension != this.GetText(335988))
              continue;
            // The base name is taken after the last separator text and cut before the last
            // extension dot, giving the same name that GetDataFilePage reports.
            string fileName = file.Substring(file.LastIndexOf(this.GetText(27296)) + 1);
            fileName = fileName.Remove(fileName.LastIndexOf(this.GetText(150676)));
            if (name == fileName)
            {
              File.Delete(file);
              // Only the first matching file is deleted, even if several files share the base name
              // with different extensions.
              break;
            }
          }
        }
        // An empty string means success, including the case where no file matched.
        e.SetReturnValue(CfrV8Value.CreateString(""));
      }
      catch (Exception ex)
      {
        ErrorLog.AddErrorLog(ex, this.GetText(635356));
        e.SetReturnValue(CfrV8Value.CreateString(this.GetText(638502)));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GetDataFilePage(object sender, CfrV8HandlerExecuteEventArgs e)
    {
      JArray jarray = new JArray();
      try
      {
        // A missing argument throws here; the catch logs it and "[]" is returned.
        int page = e.Arguments[0].IntValue;
        string[] files = Directory.GetFiles(SystemPara.LocalDataPath);
        if (files.Length != 0)
        {
          for (int index = 0; index < files.Length; ++index)
          {
            string file = files[index];
            // Page 0 stops at 27 entries; for later pages the skip is based on the raw file index,
            // so files with other extensions still count toward the offset.
            if (page == 0)
            {
              if (jarray.Count == 27)
                break;
            }
            else
            {
              // For example, page 1 skips indices 0 to 26 and starts at index 27, and page 2
              // starts at index 55; each such page then collects up to 28 entries.
              if (index < page * 28 - 1)
                continue;
              if (jarray.Count == 28)
                break;
            }
            string extension = Path.GetExtension(file);
            if (extension != this.GetText(238398) && extension != this.GetText(152642) && extension != this.GetText(638488) && extension != this.GetText(335988))
              continue;
            string fileName = file.Substring(file.LastIndexOf(this.GetText(27296)) + 1);
            fileName = fileName.Remove(fileName.LastIndexOf(this.GetText(150676)));
            JObject jobject = new JObject();
            // Each entry pairs the base name used by DeleteDataFile with the file's full text.
            jobject.Add(this.GetText(5728), (JToken) fileName);
            jobject.Add(this.GetText(24260), (JToken) File.ReadAllText(file));
            jarray.Add(jobject);
          }
        }
      }
      catch (Exception ex)
      {
        ErrorLog.AddErrorLog(ex, this.GetText(635408));
      }
      e.SetReturnValue(CfrV8Value.CreateString(jarray.ToString(Formatting.None)));
    }
  }
}

/*
 * Lays out a base for upload jobs that run on a BackgroundWorker, with a per-subclass singleton
 * and regex helpers. Each concrete T gets its own static _instance, which Instance creates on
 * first read. The Job* methods then steer that shared instance: they set jobState and start or
 * cancel the worker. The subclass supplies the actual work in _bgWorker_DoWork.
 */
using HistoryRecord.BLL.DingZhi.DRAVONIA.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Jobs
{
  /// <summary>
  /// The self-referencing constraint gives each subclass its own static _instance and lets Instance
  /// build it, so T needs a public parameterless constructor.
  /// </summary>
  public abstract class BaseDataUploadJob<T> : IDataUploadJob where T : BaseDataUploadJob<T>, new()
  {
    public DataUploadJobState jobState { get; set; }

    public BackgroundWorker _bgWorker { get; set; }

    protected static T _instance;
    /// <summary>
    /// Six to twenty letters, digits, hyphens or underscores: "abc_123" matches, "abc12" (five
    /// characters) does not.
    /// </summary>
    public static string patternWX = "^[-_a-zA-Z0-9]{6,20}$";
    /// <summary>
    /// At least four digits with no leading zero: "10000" matches, "0123" does not.
    /// </summary>
    public static string patternQQ = "^[1-9][0-9]{3,}$";
    /// <summary>
    /// Eleven digits in all: a 1, any digit, then nine more digits.
    /// </summary>
    public static string patternPhone = "^1[0-9]\\d{9}$";
    /// <summary>
    /// The first branch has no anchors, so any run of 11 digits matches anywhere. Otherwise the
    /// whole string must look like "1234567", "010-12345678" or "0755-1234567-12", with an optional
    /// extension of 1 to 4 digits.
    /// </summary>
    public static string patternLandlineTel = "((\\d{11})|^((\\d{7,8})|(\\d{4}|\\d{3})-(\\d{7,8})|(\\d{4}|\\d{3})-(\\d{7,8})-(\\d{4}|\\d{3}|\\d{2}|\\d{1})|(\\d{7,8})-(\\d{4}|\\d{3}|\\d{2}|\\d{1}))$)";
    public static string patterEmail = "";

    protected BaseDataUploadJob()
    {
      this.jobState = DataUploadJobState.Initial;
      this._bgWorker = new BackgroundWorker();
      // JobStop calls CancelAsync, which throws InvalidOperationException unless this is set.
      this._bgWorker.WorkerSupportsCancellation = true;
      this._bgWorker.WorkerReportsProgress = true;
      this._bgWorker.DoWork += new DoWorkEventHandler(this._bgWorker_DoWork);
    }

    public static T Instance
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        if ((object) BaseDataUploadJob<T>._instance == null)
          BaseDataUploadJob<T>._instance = new T();
        return BaseDataUploadJob<T>._instance;
      }
    }

    public abstract void _bgWorker_DoWork(object sender, DoWorkEventArgs e);

    /// <summary>
    /// Every Job* method works on the shared _instance rather than on this, so Instance must have
    /// been read first. DoWork receives jobArgument as e.Argument, and RunWorkerAsync throws if the
    /// worker is still busy.
    /// </summary>
    public void JobStart(JobArgumentModel jobArgument)
    {
      BaseDataUploadJob<T>._instance.jobState = DataUploadJobState.Working;
      BaseDataUploadJob<T>._instance._bgWorker.RunWorkerAsync((object) jobArgument);
    }

    /// <summary>
    /// This only changes the state, so the pause takes effect only if DoWork polls jobState.
    /// </summary>
    public void JobPause() => BaseDataUploadJob<T>._instance.jobState = DataUploadJobState.Pausing;

    public void JobContinue() => BaseDataUploadJob<T>._instance.jobState = DataUploadJobState.Working;

    public void JobStop()
    {
      BaseDataUploadJob<T>._instance.jobState = DataUploadJobState.Finished;
      // CancelAsync only sets CancellationPending, and DoWork has to check it and stop on its own.
      BaseDataUploadJob<T>._instance._bgWorker.CancelAsync();
    }

    public void JobReset() => BaseDataUploadJob<T>._instance.jobState = DataUploadJobState.Initial;

    /// <summary>
    /// Returns the text of every match in order, or an empty list if nothing matches. It returns
    /// null if Regex throws, for example on an invalid pattern or null text.
    /// </summary>
    public static List<string> RegexMatches(string text, string reg)
    {
      try
      {
        List<string> stringList = new List<string>();
        MatchCollection matchCollection = Regex.Matches(text, reg);
        if (matchCollection.Count > 0)
        {
          for (int index = 0; index < matchCollection.Count; ++index)
            stringList.Add(matchCollection[index].Value);
        }
        return stringList;
      }
      catch (Exception ex)
      {
        Logger.debug(ex);
        return (List<string>) null;
      }
    }

    public static string RegexExtractJson(string text)
    {
      try
      {
        string pattern = "";
        Match match = Regex.Match(text, pattern);
        return match.Success ? match.Value : (string) null;
      }
      catch (Exception ex)
      {
        Logger.debug(ex);
        return (string) null;
      }
    }
  }
}

/*
 * Pulls one table's rows from a remote sync endpoint in pages and writes them into a local SQLite
 * store, and builds column, value and update SQL text from JSON properties. DealDataIntoDB posts a
 * packed request carrying the two sync ticks held in DicSyncTicks for the table, then unpacks the
 * reply. Each row of the reply's two row collections becomes insert SQL through PrepareRow,
 * UpdateIDValue and GetInsertSql, and each row moves a tick forward; the loop repeats while full
 * pages come back. When the loop ends or any exception is caught, the model is marked IsComplete
 * under a lock named from a parameter and the table name.
 */
using HistoryRecord.Common.Http;
using ZenteTo.Common;
using ZenteTo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace ZenteTo
{
  internal partial class SynData
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DealDataIntoDB(object synParam)
    {
      // A null or non-SynchronizeDataModel argument returns at once without setting IsComplete, so
      // anything waiting on that flag is never released for such input.
      if (synParam == null)
        return;
      SynchronizeDataModel synchronizeDataModel = synParam as SynchronizeDataModel;
      if (synchronizeDataModel == null)
        return;
      // Declared outside the try so the catch block can still log it, as an empty string, when the
      // lookup below throws.
      string str1 = string.Empty;
      try
      {
        // Every SynParams lookup here and below indexes directly, so a missing key throws and ends
        // the sync through the catch path.
        str1 = synchronizeDataModel.SynParams[EncryptedStrings.Get(4064)].ToString();
        if (PublicData.IsOpenEveryUpdateSqlAndWatch)
          Loger.Debug(string.Format(EncryptedStrings.Get(67364), (object) str1, (object) synchronizeDataModel.TbName), "");
        bool hasMore = true;
        // Each pass fetches and stores one page; the ticks written back into DicSyncTicks during a
        // pass are what the next request sends, so the server resumes after the last stored row.
        while (hasMore)
        {
          JObject requestData = new JObject();
          requestData[EncryptedStrings.Get(3284)] = synchronizeDataModel.SynParams[EncryptedStrings.Get(67416)].ToString();
          requestData[EncryptedStrings.Get(4268)] = str1;
          requestData[EncryptedStrings.Get(4084)] = synchronizeDataModel.SynParams[EncryptedStrings.Get(4084)].ToString();
          requestData[EncryptedStrings.Get(4300)] = synchronizeDataModel.TbName;
          // DicSyncTicks must already hold an entry under TbName plus str1 with both tick keys;
          // otherwise the lookup throws before any request is made.
          requestData[EncryptedStrings.Get(23042)] = this.DicSyncTicks[synchronizeDataModel.TbName + str1][EncryptedStrings.Get(23042)];
          requestData[EncryptedStrings.Get(23068)] = this.DicSyncTicks[synchronizeDataModel.TbName + str1][EncryptedStrings.Get(23068)];
          HttpClass httpClass = new wwHttp();
          httpClass.RequestMode = 0;
          httpClass.KeepAlive = false;
          httpClass.Timeout = 600;
          httpClass.AddHeader(EncryptedStrings.Get(1564), "");
          httpClass.AddParameter(EncryptedStrings.Get(3296), DataCodec.Current.Encode(DataCodec.Pack(requestData.ToString())));
          string result = httpClass.Post(string.Format(PublicData.SynchronizeSqliteDBData, synchronizeDataModel.SynParams[EncryptedStrings.Get(4032)].ToString()));
          result = DataCodec.Unpack(result);
          // An empty reply skips the whole page body, so neither the ticks nor hasMore change and
          // the next pass sends the same request again.
          if (!string.IsNullOrEmpty(result))
          {
            JObject resultData = JsonConvert.DeserializeObject(result) as JObject;
            int count = 0;
            List<string> sqlList = new List<string>();
            // Rows in this first collection advance the first tick, and rows in the second
            // collection advance the second, each to the row's value of the same field, so after
            // the loops each tick holds the value from the last row processed.
            foreach (JObject row in resultData[EncryptedStrings.Get(67446)])
            {
              ++count;
              PrepareRow(EncryptedStrings.Get(67466), synchronizeDataModel.SynParams[EncryptedStrings.Get(4064)].ToString(), row);
              this.UpdateIDValue(synchronizeDataModel.SynParams[EncryptedStrings.Get(4064)].ToString(), row);
              StringBuilder insertCols = new StringBuilder();
              StringBuilder insertValues = new StringBuilder();
              string insertSql = this.GetInsertSql(synchronizeDataModel, row, insertCols, insertValues);
              string tickKey = synchronizeDataModel.TbName + synchronizeDataModel.SynParams[EncryptedStrings.Get(4064)].ToString();
              this.DicSyncTicks[tickKey][EncryptedStrings.Get(23042)] = row[EncryptedStrings.Get(67492)].ToString();
              sqlList.Add(insertSql);
            }
            StringBuilder idText = new StringBuilder();
            foreach (JObject row in resultData[EncryptedStrings.Get(67506)])
            {
              ++count;
              PrepareRow(EncryptedStrings.Get(67466), synchronizeDataModel.SynParams[EncryptedStrings.Get(4064)].ToString(), row);
              this.UpdateIDValue(synchronizeDataModel.SynParams[EncryptedStrings.Get(4064)].ToString(), row);
              idText.AppendFormat(EncryptedStrings.Get(53960), row[EncryptedStrings.Get(67532)].ToString().Replace(EncryptedStrings.Get(1130), EncryptedStrings.Get(18164)));
              StringBuilder insertCols = new StringBuilder();
              StringBuilder insertValues = new StringBuilder();
              string insertSql = this.GetInsertSql(synchronizeDataModel, row, insertCols, insertValues);
              sqlList.Add(insertSql);
              string tickKey = synchronizeDataModel.TbName + synchronizeDataModel.SynParams[EncryptedStrings.Get(4064)].ToString();
              this.DicSyncTicks[tickKey][EncryptedStrings.Get(23068)] = row[EncryptedStrings.Get(67492)].ToString();
            }
            // This statement, built from the table name and the id list, runs on its own before
            // the transaction, so it is applied even if the batched inserts then fail.
            string idSql = string.Format(EncryptedStrings.Get(67540), (object) synchronizeDataModel.TbName, (object) idText.ToString().TrimEnd(','));
            synchronizeDataModel.DataAccess.ExecuteSql(idSql);
            ((DataAccessSqlite) synchronizeDataModel.DataAccess).ExecuteSqlTran(sqlList);
            // count covers both collections, so with a page size of 500 a reply of 300 plus 150
            // rows gives 450 and ends the loop, while 400 plus 100 gives 500 and fetches again.
            if (count < PublicData.SynchronizeCount)
              hasMore = false;
            if (PublicData.IsOpenEveryUpdateSqlAndWatch)
              Loger.Debug(string.Format(EncryptedStrings.Get(67610), (object) str1, (object) synchronizeDataModel.TbName, (object) count), "");
          }
        }
        if (PublicData.IsOpenEveryUpdateSqlAndWatch)
          Loger.Debug(string.Format(EncryptedStrings.Get(67670), (object) str1, (object) synchronizeDataModel.TbName), "");
        object synLock1 = LockUtils.GetLockObject(string.Format(EncryptedStrings.Get(67346), (object) synchronizeDataModel.SynParams[EncryptedStrings.Get(4108)].ToString(), (object) synchronizeDataModel.TbName), -1);
        bool lockTaken1 = false;
        try
        {
          // Monitor.Enter with the ref flag lets the finally block release the lock only if it was
          // actually acquired.
          Monitor.Enter(synLock1, ref lockTaken1);
          synchronizeDataModel.IsComplete = true;
        }
        finally
        {
          if (lockTaken1)
            Monitor.Exit(synLock1);
        }
      }
      catch (Exception ex)
      {
        // Errors are logged and swallowed; the model is still marked complete, so callers cannot
        // tell a failed sync from a finished one by this flag alone.
        Loger.ErrLog(ex, string.Format(EncryptedStrings.Get(67722), (object) str1, (object) synchronizeDataModel.TbName, (object) ex.Message), "");
        object synLock2 = LockUtils.GetLockObject(string.Format(EncryptedStrings.Get(67346), (object) synchronizeDataModel.SynParams[EncryptedStrings.Get(4108)].ToString(), (object) synchronizeDataModel.TbName), -1);
        bool lockTaken2 = false;
        try
        {
          Monitor.Enter(synLock2, ref lockTaken2);
          synchronizeDataModel.IsComplete = true;
        }
        finally
        {
          if (lockTaken2)
            Monitor.Exit(synLock2);
        }
      }
    }

    /// <summary>
    /// Joins property names, each followed by a separator, in enumeration order, then trims
    /// trailing commas; the order must match the order used for the values.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetInsertCol(IEnumerable<JProperty> jProperties)
    {
      StringBuilder stringBuilder = new StringBuilder();
      foreach (JProperty jProperty in jProperties)
      {
        stringBuilder.Append(jProperty.Name);
        stringBuilder.Append(EncryptedStrings.Get(772));
      }
      return stringBuilder.ToString().TrimEnd(',');
    }

    /// <summary>
    /// Produces only the values part of an insert, one wrapped value per property in enumeration
    /// order, placed into a fixed template.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetInsertSqlNew(
      IEnumerable<JProperty> jProperties,
      SynchronizeDataModel synchronizeDataModel)
    {
      StringBuilder stringBuilder = new StringBuilder();
      foreach (JProperty jProperty in jProperties)
      {
        // Names listed in lstDateTimeField, and one named field when the table is one particular
        // table, are reformatted by GetDateTimeFormatString instead of being written as raw text.
        if (this.lstDateTimeField.Contains(jProperty.Name))
        {
          string dateTimeFormatString = this.GetDateTimeFormatString(jProperty);
          stringBuilder.Append(EncryptedStrings.Get(1130) + dateTimeFormatString + EncryptedStrings.Get(1130));
          stringBuilder.Append(EncryptedStrings.Get(772));
        }
        else if (jProperty.Name.Equals(EncryptedStrings.Get(67790)) && synchronizeDataModel.TbName.Equals(EncryptedStrings.Get(21470)))
        {
          string dateTimeFormatString = this.GetDateTimeFormatString(jProperty);
          stringBuilder.Append(EncryptedStrings.Get(1130) + dateTimeFormatString + EncryptedStrings.Get(1130));
          stringBuilder.Append(EncryptedStrings.Get(772));
        }
        else
        {
          // Other values are converted to text and have the wrapping string replaced before being
          // wrapped, so they do not end the literal early.
          stringBuilder.Append(EncryptedStrings.Get(1130) + ((object) jProperty.Value).ToString().Replace(EncryptedStrings.Get(1130), EncryptedStrings.Get(18164)) + EncryptedStrings.Get(1130));
          stringBuilder.Append(EncryptedStrings.Get(772));
        }
      }
      return string.Format(EncryptedStrings.Get(67814), (object) stringBuilder.ToString().TrimEnd(','));
    }

    /// <summary>
    /// Appends to the caller-supplied setText rather than a fresh builder, so it must arrive empty
    /// or its earlier text becomes part of the SET list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetUpdateSql(
      SynchronizeDataModel synchronizeDataModel,
      IEnumerable<JProperty> jProperties,
      StringBuilder setText)
    {
      string str1 = "";
      foreach (JProperty jProperty in jProperties)
      {
        // The id property goes into the condition string str1 instead of the SET list; if no
        // property carries that name, str1 stays empty in the result.
        if (jProperty.Name != EncryptedStrings.Get(67532))
        {
          if (this.lstDateTimeField.Contains(jProperty.Name))
          {
            string dateTimeFormatString = this.GetDateTimeFormatString(jProperty);
            setText.AppendFormat(EncryptedStrings.Get(67860), (object) jProperty.Name, (object) dateTimeFormatString);
          }
          else if (jProperty.Name.Equals(EncryptedStrings.Get(67790)) && synchronizeDataModel.TbName.Equals(EncryptedStrings.Get(21470)))
          {
            string dateTimeFormatString = this.GetDateTimeFormatString(jProperty);
            setText.AppendFormat(EncryptedStrings.Get(67860), (object) jProperty.Name, (object) dateTimeFormatString);
          }
          else
            setText.AppendFormat(EncryptedStrings.Get(67860), (object) jProperty.Name, (object) ((object) jProperty.Value).ToString().Replace(EncryptedStrings.Get(1130), EncryptedStrings.Get(18164)));
        }
        else
          str1 = jProperty.Name + EncryptedStrings.Get(67884) + ((object) jProperty.Value).ToString().Replace(EncryptedStrings.Get(1130), EncryptedStrings.Get(18164)) + EncryptedStrings.Get(1130);
      }
      // Fills a template with the table name, the SET list with trailing commas trimmed, and the
      // condition built from the id property.
      return string.Format(EncryptedStrings.Get(67892), (object) synchronizeDataModel.TbName, (object) setText.ToString().TrimEnd(','), (object) str1);
    }
  }
}

/*
 * Builds SQL text that copies JSON records into local tables. Each JObject's properties become a
 * quoted column list and a quoted value list, built up in StringBuilders the caller passes in, so
 * those builders should start empty. Date fields are rewritten in a fixed timestamp format, and
 * some text fields lose CRLF pairs depending on the target table. Two small helpers change a
 * record's Uid or add a property to it. A separate routine turns the type configuration into
 * ZH_InfoList insert statements and runs them through a DataAccessSqlite object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZenteTo.Common;
using ZenteTo.Model;
using Newtonsoft.Json.Linq;

namespace ZenteTo
{
    partial class SynData
    {
        #region 组装插入SQL语句
        /// <summary>
        /// 组装插入SQL语句
        /// </summary>
        /// <param name="synchronizeDataModel"></param>
        /// <param name="item"></param>
        /// <param name="colKey"></param>
        /// <param name="colValue"></param>
        /// <returns></returns>
        private string GetInsertSql(SynchronizeDataModel synchronizeDataModel, JObject item, StringBuilder colKey, StringBuilder colValue)
        {
            string sql = string.Empty;

            // A null or empty object returns an empty string, so the caller gets no statement
            // instead of an INSERT with no columns.
            if (item == null || item.Count == 0)
            {
                return sql;
            }

            IEnumerable<JProperty> total = item.Properties();
            if (total == null)
            {
                return sql;
            }

            foreach (JProperty jp in total)
            {
                // Column names are wrapped in double quotes with any embedded double quote
                // doubled, so a"b becomes "a""b"; every column is followed by a comma that is
                // trimmed later.
                colKey.Append("\"");
                colKey.Append(jp.Name.Replace("\"", "\"\""));
                colKey.Append("\"");
                colKey.Append(",");

                // Fields listed in lstDateTimeField are normalised, and a value that fails to
                // parse is written as an empty quoted string ''.
                bool dateValue = lstDateTimeField.Contains(jp.Name);
                if (dateValue)
                {
                    string formatdate = GetDateTimeFormatString(jp);
                    colValue.AppendFormat("{0}{1}{0},", "'", formatdate);
                    continue;
                }

                string tableName = synchronizeDataModel.INSERTTABLENAME;

                // PublishDate is treated as a date for ZH_Evidence even when it is not in
                // lstDateTimeField.
                if (jp.Name == "PublishDate" && tableName == "ZH_Evidence")
                {
                    string formatdate = GetDateTimeFormatString(jp);
                    colValue.AppendFormat("{0}{1}{0},", "'", formatdate);
                    continue;
                }

                // Single quotes are doubled so the value stays inside its SQL literal, e.g. O'Neil
                // is written as 'O''Neil'.
                string value = jp.Value.ToString().Replace("'", "''");
                bool removeLineBreak = false;

                if (string.Equals(tableName, "ZH_Weibo"))
                {
                    removeLineBreak = jp.Name == "Content" ||
                                      jp.Name == "Title" ||
                                      jp.Name == "Nickname" ||
                                      jp.Name == "Description" ||
                                      jp.Name == "Remark" ||
                                      jp.Name == "Location" ||
                                      jp.Name == "Source";
                }
                else if (string.Equals(tableName, "ZH_Evidence"))
                {
                    // For ZH_Evidence the record's own DataType decides which fields are stripped:
                    // "1" strips only Content, "2" strips Content and Title, and any other value
                    // strips nothing.
                    string dataType = (string)item["DataType"];
                    removeLineBreak = (string.Equals(dataType, "1") && jp.Name == "Content") ||
                                      (string.Equals(dataType, "2") && (jp.Name == "Content" || jp.Name == "Title"));
                }
                else if (string.Equals(tableName, "ZH_Comment"))
                {
                    removeLineBreak = jp.Name == "Content" ||
                                      jp.Name == "Nickname" ||
                                      jp.Name == "ReplyContent";
                }

                if (removeLineBreak)
                {
                    // Only the two-character CRLF pair is removed; a lone \n or \r stays in the
                    // value.
                    value = value.Replace("\r\n", "");
                }

                colValue.AppendFormat("{0}{1}{0},", "'", value);
            }

            // SyncGuid is appended after the loop's trailing comma without a comma of its own, so
            // the column and value counts still match and the final TrimEnd leaves it untouched.
            if (synchronizeDataModel.INSERTTABLENAME == "ZH_Evidence" ||
                synchronizeDataModel.INSERTTABLENAME == "ZH_Friend" ||
                synchronizeDataModel.INSERTTABLENAME == "ZH_Weibo")
            {
                colKey.Append("SyncGuid");
                colValue.AppendFormat("{0}{1}{2}", "'", _syncGuid, "'");
            }

            // TrimEnd drops the last comma left by the loop, so "A","B", becomes "A","B"; the
            // table name goes in unquoted.
            sql = string.Format("INSERT INTO {0} ({1}) VALUES({2})", synchronizeDataModel.INSERTTABLENAME, colKey.ToString().TrimEnd(','), colValue.ToString().TrimEnd(','));

            return sql;
        }
        /// <summary>
        /// 获取不同时间类型的时间格式
        /// </summary>
        /// <param name="jp"></param>
        /// <returns></returns>
        private string GetDateTimeFormatString(JProperty jp)
        {
            string formatdate;
            DateTime date;
            try
            {
                // An empty value is replaced by the current local time; any other value is parsed
                // with the current culture and written with whole seconds only, so fractional
                // seconds are dropped.
                string jValue = jp.Value.ToString();

                bool hasValue = !string.IsNullOrEmpty(jValue);

                if (!hasValue)
                {
                    date = DateTime.Now;
                    formatdate = date.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    date = DateTime.Parse(jValue);
                    jValue = date.ToString("yyyy-MM-dd HH:mm:ss");
                    date = DateTime.Parse(jValue);
                    formatdate = date.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            catch (Exception)
            {
                // A value that fails to parse returns an empty string rather than throwing.
                formatdate = string.Empty;
            }
            return formatdate;
        }
        #endregion

        #region 更新数据中本地UFDATAID值
        /// <summary>
        /// 更新数据中本地UFDATAID值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="source"></param>
        private void UpdateIDValue(string value, JObject source)
        {
            // Appends an underscore and the value to the existing Uid, e.g. Uid "12" with value
            // "A" becomes "12_A"; a missing Uid gives "_A".
            source["Uid"] = source["Uid"] + "_" + value;
        }

        /// <summary>
        /// 添加新的属性ufdataid及值到数据中
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        /// <param name="source"></param>
        private static void AddNewJObject(object propertyName, object value, object source)
        {
            // The check searches the whole serialised JSON text, so the name appearing anywhere,
            // including inside another value, skips the add.
            if (source.ToString().Contains(propertyName as string))
            {
                return;
            }
            else
            {
                ((JObject)source)[propertyName as string] = value as string;
            }
        }
        #endregion

        #region 更新符合类型表数据
        /// <summary>
        /// 更新符合类型表数据
        /// </summary>
        /// <param name="dac"></param>
        private void UpdateFensiTypeData(DataAccessSqlite dac)
        {
            JObject tab = PublicData.GetTypeConfig();
            JToken typeField = tab["typeField"];
            StringBuilder strInsert = new StringBuilder();
            // If the typeField text contains "lstField", nothing is inserted; otherwise it must
            // parse as a JSON array whose items have name and value.
            bool code = typeField.ToString().Contains("lstField");
            if (code)
                return;
            JArray json = JArray.Parse(typeField.ToString());

            // Each ConfigWeibo entry yields one row per name/value pair, with GetType fixed at 1
            // and CreateTime set to now.
            foreach (JObject obj in PublicData.ConfigWeibo)
            {
                string type = obj["type"].ToString().Replace("'", "''");

                foreach (JToken jt in json)
                {
                    string name = jt["name"].ToString().Replace("'", "''");
                    string value = jt["value"].ToString().Replace("'", "''");

                    string str = string.Format("INSERT INTO ZH_InfoList(InfoType,Name,Value,CreateTime,GetType) VALUES('{0}','{1}','{2}','{3}','{4}');", type, name, value, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 1);
                    strInsert.Append(str);
                }
                dac.Insert("ZH_InfoList");
                dac.Insert(strInsert.ToString());
            }
        }
        #endregion
    }
}

/*
 * Runs structure checks on three local tables in a fixed order: chat, then chat message, then
 * customer. Each private helper builds a data provider for its table and reads the table's column
 * structure. When columns are found, it runs a list of SQL statements in one transaction through
 * ExecuteSqlWithTransactionWithParamWithTime2. Each helper catches and logs its own exceptions
 * through ErrorLog and returns false. CheckAndDealLocalDB wraps the chat pair and the customer
 * check in separate try blocks, so an exception in one group does not stop the other.
 */
using System;
using ObdaRa.Properties;
using System.Collections.Generic;
using System.Data;

namespace ObdaRa.Code.Common {
    public class UpdateLocalTempDBStructure {

        /// <summary>
        /// 检查和处理本地数据库
        /// </summary>
        /// <returns></returns>
        public static bool CheckAndDealLocalDB() {
            bool blnOlinea_Success_Flag = false;
            try {
                // The chat and chat message steps share this try block, so an exception escaping
                // the chat step also skips the chat message step.
                try {
                    blnOlinea_Success_Flag = UpdateChatDBChatTableFields();
                    blnOlinea_Success_Flag = UpdateChatDBChatMessageTableFields();
                } catch (Exception ex) {

                    ErrorLog.AddErrorLog(ex, Resources.DBUpdateError_296);
                }
                // The customer step has its own try block and still runs after a chat-step
                // exception; its log text appends the table name and "SQLLITE" to the shared
                // resource message.
                try {
                    blnOlinea_Success_Flag = UpdateClientDBCustomerTableFields();
                } catch (Exception ex) {

                    ErrorLog.AddErrorLog(ex, Resources.DBUpdateError_296 + "tbcleintinterfacefile" + "  SQLLITE");
                }
                blnOlinea_Success_Flag = true;

            } catch (Exception ex) {
                // Only an exception escaping both inner catch blocks reaches here; it is logged
                // with the shared message and the method returns false.
                ErrorLog.AddErrorLog(ex, Resources.DBUpdateError_296);
                blnOlinea_Success_Flag = false;

            }

            return blnOlinea_Success_Flag;
        }

        /// <summary>
        /// 对于聊天列表的本地数据库表进行容错整理  
        /// </summary>
        /// <returns></returns>
        private static bool UpdateChatDBChatTableFields() {
            bool blnReturn_Success_Flag = false;
            DataTable dlatable = new DataTable();
            List<string> listCommand = null;
            bool fieldexist = false;
            string exectime = "";
            // delaymiao and exectime are handed to ExecuteSqlWithTransactionWithParamWithTime2,
            // which takes exectime by ref and so may fill it.
            int delaymiao = 60;
            try {
                // Both true arguments go to the DP_tbchat constructor; nothing is read or run
                // unless _DataProvide is non-null.
                var orderRelayTable = new DP_tbchat(true, true);
                if (orderRelayTable != null && orderRelayTable._DataProvide != null) {
                    // A null structure table or one with zero columns skips the update entirely,
                    // and the method still returns true.
                    dlatable = orderRelayTable.GetDBTableStructure();
                    if (dlatable != null) {
                        if (dlatable.Columns != null && dlatable.Columns.Count > 0) {
                            // fieldexist is true only when listCommand holds at least one
                            // statement, so an empty list sends nothing to the database.
                            listCommand = new List<string>();
                            fieldexist = listCommand.Count > 0;

                            exectime = "";
                            if (fieldexist) {
                                // All statements in listCommand run as one transaction with a null
                                // parameter argument.
                                orderRelayTable._DataProvide.ExecuteSqlWithTransactionWithParamWithTime2(listCommand, null, delaymiao, ref exectime, true);
                            }
                        }
                    }
                }

                // Reached whenever no exception was thrown, including when no statement was run.
                blnReturn_Success_Flag = true;
            }
            catch (Exception ex) {
                // Errors are logged here rather than rethrown, so the caller only sees the false
                // result.
                ErrorLog.AddErrorLog(ex, Resources.DBUpdateError_296);
                blnReturn_Success_Flag = false;

            }

            return blnReturn_Success_Flag;
        }

        /// <summary>
        /// 对于聊天列表本地数据库的聊天记录表模型进行容错整理
        /// </summary>
        /// <returns></returns>
        private static bool UpdateChatDBChatMessageTableFields() {
            bool blnReturn_Success_Flag = false;
            DataTable dlatable = new DataTable();
            List<string> listCommand = null;
            bool fieldexist = false;
            string exectime = "";
            int delaymiao = 60;
            try {
                // Same steps as UpdateChatDBChatTableFields, but against DP_tbchatmessage.
                var orderRelayTable = new DP_tbchatmessage(true, true);
                if (orderRelayTable != null && orderRelayTable._DataProvide != null) {
                    dlatable = orderRelayTable.GetDBTableStructure();
                    if (dlatable != null) {
                        if (dlatable.Columns != null && dlatable.Columns.Count > 0) {
                            listCommand = new List<string>();
                            fieldexist = listCommand.Count > 0;

                            exectime = "";
                            if (fieldexist) {
                                orderRelayTable._DataProvide.ExecuteSqlWithTransactionWithParamWithTime2(listCommand, null, delaymiao, ref exectime, true);
                            }
                        }
                    }
                }

                blnReturn_Success_Flag = true;
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, Resources.DBUpdateError_296);
                blnReturn_Success_Flag = false;

            }

            return blnReturn_Success_Flag;
        }

        /// <summary>
        /// 对客户本地数据库模型进行容错整理
        /// </summary>
        /// <returns></returns>
        private static bool UpdateClientDBCustomerTableFields() {
            bool blnReturn_Success_Flag = false;
            DataTable dlatable = new DataTable();
            List<string> listCommand = null;
            bool fieldexist = false;
            string exectime = "";
            int delaymiao = 60;
            try {
                // Same steps again, against DP_tbcustomer, under the variable name
                // historyMessageRelayTable.
                var historyMessageRelayTable = new DP_tbcustomer(true, true);
                if (historyMessageRelayTable != null && historyMessageRelayTable._DataProvide != null) {
                    dlatable = historyMessageRelayTable.GetDBTableStructure();
                    if (dlatable != null) {
                        if (dlatable.Columns != null && dlatable.Columns.Count > 0) {
                            listCommand = new List<string>();

                            fieldexist = listCommand.Count > 0;

                            exectime = "";
                            if (fieldexist) {
                                // As in the other helpers, this call runs only when listCommand
                                // holds at least one statement.
                                historyMessageRelayTable._DataProvide.ExecuteSqlWithTransactionWithParamWithTime2(listCommand, null, delaymiao, ref exectime, true);
                            }
                        }
                    }
                }

                blnReturn_Success_Flag = true;
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, Resources.DBUpdateError_296);
                blnReturn_Success_Flag = false;

            }

            return blnReturn_Success_Flag;
        }
    }
}

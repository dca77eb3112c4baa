/*
 * DaoSwtDownHistory2.cs - 会话消息操作 - 2.0
 * 
 * 1、根据访客编号查询与访客沟通的消息记录
 * 2、根据查询类型获取会话消息记录
 * 
 * */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 会话消息操作2.0
    /// </summary>
    public partial class DaoSwtDownHistory2
    {
        /// <summary>
        /// 根据访客编号查询与访客沟通的消息记录
        /// </summary>
        /// <param name="chatItem">聊天咨询对象</param>
        /// <param name="swtItem">客户端连接对象</param>
        /// <returns>消息记录数据表</returns>
        public static DataTable GetChatHistoryByVisitorID(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            // The six columns are added before any check on the path, so every return, including
            // the early one and the one after a logged error, hands back a table with the same
            // column set.
            DataTable dataTable1 = new DataTable();
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(6514), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777297)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(319624), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777297)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(6534), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777220)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(319634), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777298)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(6522), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777226)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(15400), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777226)));

            string chatLogPath = (string)pwpn77ahU1R06JhDcHFm(jHnYg6aLFx0OGAO9Q21C(swtItem));
            // When JPgTTmaLESunJU5hc2Bk holds for the path taken from swtItem, no database is
            // opened and the caller gets the table with columns but no rows.
            if (JPgTTmaLESunJU5hc2Bk(chatLogPath))
            {
                return dataTable1;
            }

            try
            {
                // This call is paired with HieUAeahXxwnfX6EodHs in the finally block, so the
                // second call runs on every exit from the try, whether it succeeds, finds nothing
                // or throws.
                ya8iWZaL60ceBZokk4TV();
                // The connection string is built from the chat log path and a value derived from
                // swtItem.SwtLoginResult; the using block disposes the connection even when a
                // query throws.
                using (SQLiteConnection m_cnnMain2 = new SQLiteConnection((string)z9V778aLHHH6qBJWRcVI(chatLogPath, r3RdmbaL72DSUQtDW9cn(swtItem.SwtLoginResult))))
                {
                    m_cnnMain2.Open();
                    using (SQLiteCommand m_cmdMain2 = new SQLiteCommand(m_cnnMain2))
                    {
                        // The parameter value depends on the chat state: outside OoChating it is
                        // OFGuvKahk04XKMvbGIEh of gXX0uKahGqT9Bjg6xDG9(chatItem); in OoChating
                        // that same value is combined by tseYZ1ahuHImXdq0yIKC with the result of
                        // calling W7VSjJahIUmeoJn3iY5p with UvCMwGahjbnYVLYvI3lF(chatItem), 0 and
                        // 3.
                        SQLiteParameter param = new SQLiteParameter((string)tOtNlXaLAfbhroZvwOes(265022), HJmNX3ah1xNowlapFxMR(chatItem) != EnumChatState.OoChating ? OFGuvKahk04XKMvbGIEh(gXX0uKahGqT9Bjg6xDG9(chatItem)) : tseYZ1ahuHImXdq0yIKC(OFGuvKahk04XKMvbGIEh(gXX0uKahGqT9Bjg6xDG9(chatItem)), W7VSjJahIUmeoJn3iY5p(UvCMwGahjbnYVLYvI3lF(chatItem), 0, 3)));
                        m_cmdMain2.Parameters.Add(param);

                        // 加载当前访客的聊天ID
                        string sql = cRG0ZkaLSkLlHrraa28g(chatItem.HistoryChatLoadIDList) == 0
                            ? ""
                            : (string)k1sxShaLNQQ7StdOgrDd(tOtNlXaLAfbhroZvwOes(320622), string.Join((string)tOtNlXaLAfbhroZvwOes(12134), (IEnumerable<string>)chatItem.HistoryChatLoadIDList), tOtNlXaLAfbhroZvwOes(11890));

                        // By here sql is empty when HistoryChatLoadIDList has no entries,
                        // otherwise the IDs are joined into the text between two fixed fragments.
                        // A further fragment is appended only when all three conditions hold, with
                        // single quotes doubled so the value stays inside an SQL string literal.
                        if (!BTqr07a2i6H2LIQV4X1r(swtItem)
                            && Kh6HdLa25rIqaxf6mXIH(swtItem, EnumOperatorPurview.k16)
                            && !JPgTTmaLESunJU5hc2Bk(BWKbqbahS9PfUKEB5MbZ(chatItem)))
                        {
                            sql = (string)Yo7PR5ahwhxyy1sPgFDw(sql, tOtNlXaLAfbhroZvwOes(320660), Convert.ToString(BWKbqbahS9PfUKEB5MbZ(chatItem)).Replace("'", "''"), tOtNlXaLAfbhroZvwOes(320730));
                        }

                        // The lookup runs a fixed template combined with the filter text;
                        // ExecuteScalar gives the first column of the first row, which
                        // eqYGpgahEsrBWu4LW8rT turns into a long.
                        m_cmdMain2.CommandText = (string)r3pOcDaR6SU5lmV5qpVH(tOtNlXaLAfbhroZvwOes(320738), sql);
                        long chatId = eqYGpgahEsrBWu4LW8rT(m_cmdMain2.ExecuteScalar());
                        // Only a positive id leads to the message query; zero or a negative result
                        // leaves the table with columns but no rows.
                        if (chatId > 0)
                        {
                            // The id is written into AsApplication.ChatList as text before the
                            // messages are read, so it is stored even if the second query fails.
                            siZbjVah95lnRSeJR8bY(AsApplication.ChatList, LdBUuGah4IsjDAPbuPqB(chatItem), chatId.ToString());

                            // The same command is reused, so the first parameter stays in its
                            // collection next to this one while the command text is replaced.
                            SQLiteParameter param2 = new SQLiteParameter((string)tOtNlXaLAfbhroZvwOes(307742), (object)chatId);
                            m_cmdMain2.Parameters.Add(param2);
                            m_cmdMain2.CommandText = (string)tOtNlXaLAfbhroZvwOes(319792);

                            // With CloseConnection, closing the reader also closes the connection;
                            // Load pulls its rows into the prepared columns.
                            SQLiteDataReader sqCmdSelReader2 = m_cmdMain2.ExecuteReader(CommandBehavior.CloseConnection);
                            dataTable1.Load(sqCmdSelReader2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller cannot tell a failure from a visitor
                // with no history except by the empty table.
                ErrorLog.AddErrorLog(ex, (string)tOtNlXaLAfbhroZvwOes(320882));
            }
            finally
            {
                HieUAeahXxwnfX6EodHs();
            }
            // Reached after success, no id, or a logged error.
            return dataTable1;
        }

        /// <summary>
        /// 根据查询类型获取会话消息记录
        /// </summary>
        /// <param name="searchtype">查询类型0|常规(查交流中) | 1|检索单个访客与客服的消息</param>
        /// <param name="starttime">开始时间</param>
        /// <param name="endtime">结束时间</param>
        /// <param name="chatItem">聊天咨询对象</param>
        /// <param name="swtItem">客户端连接对象</param>
        /// <returns>会话数据表与消息数据表</returns>
        public static DataSet GetChatHistoryTab(int searchtype, DateTime starttime, DateTime endtime, ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            DataSet dataSet = new DataSet();

            // numTable gets its own six columns; its first column is created with the same
            // arguments as the first column of the message table below.
            DataTable numTable = new DataTable();
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(numTable), tOtNlXaLAfbhroZvwOes(6514), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777297)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(numTable), tOtNlXaLAfbhroZvwOes(320934), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777298)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(numTable), tOtNlXaLAfbhroZvwOes(32984), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777298)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(numTable), tOtNlXaLAfbhroZvwOes(16774), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777226)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(numTable), tOtNlXaLAfbhroZvwOes(24420), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777226)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(numTable), tOtNlXaLAfbhroZvwOes(5586), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777226)));

            DataTable dataTable1 = new DataTable();
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(6514), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777297)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(319624), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777297)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(6534), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777220)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(319634), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777298)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(6522), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777226)));
            InfrenahPF2IfD2Jf9U2(W8kWioahpql8Td19Fkae(dataTable1), tOtNlXaLAfbhroZvwOes(15400), fyfdacahbnqsv9Xc7JLn(gB6on7ahfhDM10UXw4bI(16777226)));

            string chatLogPath = (string)pwpn77ahU1R06JhDcHFm(jHnYg6aLFx0OGAO9Q21C(swtItem));
            // Unlike the method above, this uses no early return, so the DataSet is still
            // assembled with both tables when the path check fails.
            if (!JPgTTmaLESunJU5hc2Bk(chatLogPath))
            {
                try
                {
                    ya8iWZaL60ceBZokk4TV();
                    using (SQLiteConnection m_cnnMain22 = new SQLiteConnection((string)z9V778aLHHH6qBJWRcVI(chatLogPath, r3RdmbaL72DSUQtDW9cn(swtItem.SwtLoginResult))))
                    {
                        m_cnnMain22.Open();
                        using (SQLiteCommand m_cmdMain22 = new SQLiteCommand(m_cnnMain22))
                        {
                            SQLiteParameter param2 = new SQLiteParameter((string)tOtNlXaLAfbhroZvwOes(265022), HJmNX3ah1xNowlapFxMR(chatItem) != EnumChatState.OoChating ? OFGuvKahk04XKMvbGIEh(gXX0uKahGqT9Bjg6xDG9(chatItem)) : tseYZ1ahuHImXdq0yIKC(OFGuvKahk04XKMvbGIEh(gXX0uKahGqT9Bjg6xDG9(chatItem)), W7VSjJahIUmeoJn3iY5p(UvCMwGahjbnYVLYvI3lF(chatItem), 0, 3)));
                            m_cmdMain22.Parameters.Add(param2);
                            // Both times are formatted with a fixed pattern and bound as strings,
                            // so SQLite compares them as text and the pattern decides the
                            // ordering.
                            m_cmdMain22.Parameters.Add(new SQLiteParameter((string)tOtNlXaLAfbhroZvwOes(320948), starttime.ToString((string)tOtNlXaLAfbhroZvwOes(320974))));
                            m_cmdMain22.Parameters.Add(new SQLiteParameter((string)tOtNlXaLAfbhroZvwOes(321016), endtime.ToString((string)tOtNlXaLAfbhroZvwOes(321038))));
                            m_cmdMain22.Parameters.Add(new SQLiteParameter((string)tOtNlXaLAfbhroZvwOes(265152), yrEHVcahxhMC4YyAW34n(chatItem)));

                            // storeName stays empty unless the same three conditions as in
                            // GetChatHistoryByVisitorID hold, so the template then receives an
                            // empty fragment.
                            string storeName = "";
                            if (!BTqr07a2i6H2LIQV4X1r(swtItem)
                                && Kh6HdLa25rIqaxf6mXIH(swtItem, EnumOperatorPurview.k16)
                                && !JPgTTmaLESunJU5hc2Bk(BWKbqbahS9PfUKEB5MbZ(chatItem)))
                            {
                                storeName = (string)Yo7PR5ahwhxyy1sPgFDw(storeName, tOtNlXaLAfbhroZvwOes(320660), Convert.ToString(BWKbqbahS9PfUKEB5MbZ(chatItem)).Replace("'", "''"), tOtNlXaLAfbhroZvwOes(320730));
                            }

                            // Only 0 selects the first template; any other value, including
                            // numbers other than 1, selects the second.
                            if (searchtype == 0)
                            {
                                m_cmdMain22.CommandText = (string)r3pOcDaR6SU5lmV5qpVH(tOtNlXaLAfbhroZvwOes(321080), storeName);
                            }
                            else
                            {
                                m_cmdMain22.CommandText = (string)r3pOcDaR6SU5lmV5qpVH(tOtNlXaLAfbhroZvwOes(321346), storeName);
                            }

                            // CommandBehavior.Default keeps the connection open so that the same
                            // command can run the message query after this one.
                            SQLiteDataReader sqCmdSelReader = m_cmdMain22.ExecuteReader(CommandBehavior.Default);
                            numTable.Load(sqCmdSelReader);

                            if (numTable != null && numTable.Rows.Count > 0)
                            {
                                // The second query's text is built by joining the value
                                // Q7BalJahvh5cP1LLDKJh reads from each numTable row, cast to long,
                                // with a separator and placing the result between two fixed
                                // fragments; rows giving 5 and 9 yield those two numbers joined by
                                // the separator.
                                m_cmdMain22.CommandText = (string)k1sxShaLNQQ7StdOgrDd(tOtNlXaLAfbhroZvwOes(321608), string.Join<long>((string)tOtNlXaLAfbhroZvwOes(95570), numTable.AsEnumerable().Select((DataRow any) => (long)Q7BalJahvh5cP1LLDKJh(any))), tOtNlXaLAfbhroZvwOes(321756));
                                SQLiteDataReader sqCmdSelReader2 = m_cmdMain22.ExecuteReader(CommandBehavior.CloseConnection);
                                dataTable1.Load(sqCmdSelReader2);
                            }
                            else
                            {
                                // With no rows the message query is skipped and the connection is
                                // closed here, since no reader with CloseConnection will close it.
                                m_cnnMain22.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, (string)tOtNlXaLAfbhroZvwOes(320882));
                }
                finally
                {
                    // Runs whenever the try was entered, mirroring the pairing in the method
                    // above.
                    HieUAeahXxwnfX6EodHs();
                }
            }

            // The order of the tables is fixed: index 0 is numTable and index 1 is the message
            // table, both present even when empty.
            dataSet.Tables.Add(numTable);
            dataSet.Tables.Add(dataTable1);
            return dataSet;
        }
    }
}

using System;
using System.IO;

namespace ZalneZo
{
    // AsyncAllChatAndMsgHistory, the worker that save_history_data runs once a month piece ("start,end"), is not in the
    // first commit. Written from its caller and the pieces that fetch: the day file of the piece's start
    // (<siteid>-yyyy-MM-dd/.DB, as GetChatData names it) is made, then the chats (AsycGetAllChatData: bot/chat) and
    // the messages (asycGetMsg) from that day on are fetched from the robot server into it. It answers the chat
    // count that AsycGetAllChatData gives (negative on failure), and -88 when the piece cannot be read.
    partial class AsycData
    {
        int AsyncAllChatAndMsgHistory(string range)
        {
            try
            {
                DateTime start = Convert.ToDateTime(range.Split(',')[0]);
                string file = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + start.Date.ToString("yyyy-MM-dd"), ".DB");
                if (BalChatMsg.CreateChatAndMsgFile(file) == -9)
                {
                    if (File.Exists(file))
                        File.Delete(file);
                    BalChatMsg.CreateChatAndMsgFile(file);
                }
                int chats = AsycGetAllChatData(start, file).Result;
                asycGetMsg(start, file).Wait();
                return chats;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return -88;
            }
        }
    }
}

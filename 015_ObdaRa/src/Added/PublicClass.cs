namespace ObdaRa.Code.Common
{
    public static class PublicClass
    {
        /// <summary>
        /// 聊天库（tbchat 在 chat\，tbchatmessage 在 db\）的文件名
        /// </summary>
        public static string chatAndMsgDbFileName = "ChatAndMsg.db";

        /// <summary>
        /// 客户库（tbcustomer，在 db\）的文件名
        /// </summary>
        public static string clientsDbFileName = "ClientsTemp.db";
    }
}

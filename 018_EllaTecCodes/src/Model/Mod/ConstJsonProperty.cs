// The JSON keys of one chat message that ModChatMsgItem.GetJson builds for the page: the holder stands nowhere in the
// repo; each key is the name of the property it carries (MsgItem_<name>_String -> "<name>").
namespace EllaTec.Codes.Model.Mod
{
    public static class ConstJsonProperty
    {
        public const string MsgItem_IsCanCheHui_String = "IsCanCheHui";
        public const string MsgItem_IsChatGPT_String = "IsChatGPT";
        public const string MsgItem_IsCheHui_String = "IsCheHui";
        public const string MsgItem_IsCurrentGuiShuOpeartorMsg_String = "IsCurrentGuiShuOpeartorMsg";
        public const string MsgItem_IsDownLoad_String = "IsDownLoad";
        public const string MsgItem_IsRead_String = "IsRead";
        public const string MsgItem_IsRobotJieDa_String = "IsRobotJieDa";
        public const string MsgItem_IsSubmitZhiShiKu_String = "IsSubmitZhiShiKu";
        public const string MsgItem_IsSystemAutoMsg_String = "IsSystemAutoMsg";
        public const string MsgItem_IsVisitorReadKfMsg_String = "IsVisitorReadKfMsg";
        public const string MsgItem_Lkb_Swt_String = "Lkb_Swt";
        public const string MsgItem_MsgContent_String = "MsgContent";
        public const string MsgItem_MsgID_String = "MsgID";
        public const string MsgItem_MsgOperator_String = "MsgOperator";
        public const string MsgItem_MsgSoureType_String = "MsgSoureType";
        public const string MsgItem_MsgTime_String = "MsgTime";
        public const string MsgItem_MsgType_String = "MsgType";
        public const string MsgItem_Ticks_String = "Ticks";
        public const string MsgItem_VideoID_String = "VideoID";
        public const string MsgItem_VideoTimeLength_String = "VideoTimeLength";
        public const string MsgItem_VideoToText_String = "VideoToText";
    }
}

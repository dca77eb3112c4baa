/*
 * Holds one auto-reply entry read from the JSON setting array.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModRobotAutoReply_MsgItem
    {
        public int AutoMsgIntervalTime { get; set; }
        public string AutoMsgText { get; set; }
        public bool IsSent { get; set; }
    }

}

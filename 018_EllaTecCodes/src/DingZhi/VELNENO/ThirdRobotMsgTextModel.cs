namespace EllaTec.Codes.DingZhi.VELNENO
{
    /// <summary>
    /// 第三方机器人的一条话术（ApplyKeHuServiceRobotMsg 从消息里的 JSON 数组读出）：内容和到下一条的间隔秒数
    /// </summary>
    public class ThirdRobotMsgTextModel
    {
        public string msgtext { get; set; }

        public int timeinterval { get; set; }
    }
}

/*
 * Describes one robot entry: picture URL, release permission, type name, whether expressions are
 * allowed, a visitor message count, the previously released robot name and a JSON string of image
 * mappings.
 */
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModBaiduRobotInfoItem
    {
        /// <summary>机器人图片地址（自定义图片含 "/servlet/LongJpgPicManager"）</summary>
        public string Url { get; set; } = "";
        /// <summary>科技人员录入的智能客服机器人是否允许发布</summary>
        public bool IsCanRelease { get; set; }

        /// <summary>
        /// Defaults allow expressions, clear the type and count, and take the released robot name
        /// from an application resource; BaiduRobotInfoJsonString is left unset, so it stays null
        /// until assigned.
        /// </summary>
        public ModBaiduRobotInfoItem()
        {
            isallowkfmsg = true;
            baidurobottype = string.Empty;
            visitormsgcountlimit = 0;
            ReleasedBaiduRobot = EllaTec.Properties.Resources.BaiduRobotBaiduZhiKa009_06ChongZhiZhuJi;
        }
        /// <summary>
        /// 主界面加载后根据所选择的机器人，在主界面页面显示的访客名称图片的类型ID名称
        /// </summary>
        public string baidurobottype { get; set; }
        /// <summary>
        /// 机器人的表情是否允许开启.t 允许   f 禁止跳过
        /// </summary>
        public bool isallowkfmsg { get; set; }
        /// <summary>
        /// 每天访客表的，当前访客已开启访客表示的数量
        /// </summary>
        public int visitormsgcountlimit { get; set; }
        /// <summary>
        /// 之前已经发布的机器人的名称
        /// </summary>
        public string ReleasedBaiduRobot { get; set; }
        /// <summary>
        /// 访客显示图片的表情文件对应列表的json字符串
        /// </summary>
        public string BaiduRobotInfoJsonString { get; set; }

    }
}

/*
 * Holds robot settings; the constructor defaults to an empty type, allowed staff messages and a
 * visitor message limit of zero.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModelBaiduRobotInfoItem 
    {

        //百度机器人类型
        public string baidurobottype { get; set; }
        public bool isallowkfmsg { get; set; }
        public int visitormsgcountlimit { get; set; }


        public ModelBaiduRobotInfoItem()
        {
            baidurobottype = "";
            isallowkfmsg = true;
            visitormsgcountlimit = 0;
        }
    }
}

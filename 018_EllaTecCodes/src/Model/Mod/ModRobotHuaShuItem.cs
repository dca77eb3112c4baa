using System;

using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModRobotHuaShuItem
    /// 类备注: 机器人滑梭面对象
    /// </summary>
    public partial class ModRobotHuaShuItem
    {
        /// <summary>
        /// 机器人滑梭信息序号(简单的全部语句)
        /// </summary>
        public int index = SystemPara.Swt_HuaSuo_RobotStartIndex;
        /// <summary>
        /// 滑梭语句 是否 可以重复发送 (因为机器人的回复语句需要存储; 简单语句只存储一条当只回复一次)
        /// </summary>
        public bool Swt_IsCanChongFu = SystemPara.Swt_HuaSuo_RobotChangeTableListIsChoiceChongFu;

        /// <summary>
        /// 机器人滑梭次数计数器
        /// </summary>
        public int HuaShuIndex = 0;

        /// <summary>
        /// 获取滑梭索引
        /// </summary>
        public int GetHuaShuIndex()
        {
            return HuaShuIndex;
        }

        /// <summary>
        /// 增加滑梭索引
        /// </summary>
        public void AddHuaShuIndex()
        {
            // Increments with no upper limit, and only ResetHuaShuIndex puts it back to zero.
            HuaShuIndex++;
        }


        /// <summary>
        /// 特殊判断机器人访问
        /// </summary>
        public bool Swt_IsUserRobotOtherKeyWordScope = SystemPara.Swt_IsUserRobotOtherKeyWordScope;

        /// <summary>
        /// 机器人 主导模式(摄影摄像)
        /// </summary>
        public bool Swt_IsRobot_ZhuDaoChangedServer = false;


        /// <summary>
        /// 年货补充语句
        /// </summary>

        /// <summary>
        /// 年货补充语句ID
        /// </summary>




        /// <summary>
        /// 存储 GetHuaShuTimes值
        /// (配合：滑梭语句安下隐藏字段, 进入下一个索引. 获取用户信息的索引). 小于等于1的值 不考虑, 因为隐藏语句最先执行
        /// </summary>
        public int SerchHuaShuTimes = 0;

        /// <summary>
        /// 访客对话计数
        /// </summary>
        public int Count = 0;
    }
}

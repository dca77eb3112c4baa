using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Routing result: the FenZhi fields describe the branch chosen, the others the script data
    /// IDs.
    /// </summary>
    public partial class ModRobotHuaShuItem
    {








        /// <summary>
        /// 是否获取号码
        /// </summary>






        /// <summary>
        /// 话术记录类型
        /// </summary>
        public int HuaShuLogType;

    }
}

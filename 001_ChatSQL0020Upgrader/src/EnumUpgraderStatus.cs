namespace ChatSQL0020Upgrader
{
    /// <summary>
    /// 升级器状态枚举
    /// </summary>
    public enum EnumUpgraderStatus
    {
        //默认
        Default = 0,
        //正在升级
        Doing,
        //升级成功
        Done,
    }
} 

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 常用文件管理列表
    /// </summary>
    public class ModSwtChangYongFileList : PoolListBase<ModSwtChangYongFileItem>
    {
    }


}

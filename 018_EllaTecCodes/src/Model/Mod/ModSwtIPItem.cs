namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 文档：《4.7 IP地址找区域IP库实体》
    /// IP  库实体
    /// </summary>
    public partial class ModSwtIPItem
    {
        #region 属性



        #endregion
    }
}

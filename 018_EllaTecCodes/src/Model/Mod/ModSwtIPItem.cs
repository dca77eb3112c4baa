namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 文档：《4.7 IP地址找区域IP库实体》
    /// IP  库实体
    /// </summary>
    public class ModSwtIPItem
    {
        #region 属性

        /// <summary>
        /// 对应数据表Tab_IP主键ID
        /// </summary>
        public int ID
        {
            // The default 0 cannot be told apart from a real ID of 0 by this property alone.
            get;
            set;
        }

        /// <summary>
        /// 省份（对应qq数据包的ipfrom1字段）
        /// </summary>
        public string IPFrom1
        {
            // This is null until set. The setter comes before the getter here, but that order has
            // no effect.
            set;
            get;
        }

        /// <summary>
        /// 城市(对应qq数据包的ipfrom2字段)
        /// </summary>
        public string IPFrom2
        {
            set;
            get;
        }
        #endregion
    }
}

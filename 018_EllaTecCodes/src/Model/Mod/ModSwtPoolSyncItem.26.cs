namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 池同步项
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// Key is always stored as a string; the factories turn a null key into the text "null", so
        /// it clashes with a real key "null".
        /// </summary>
        public string Key;
        public object Value;

        /// <summary>
        /// 操作类型 [0=增加] [1=删除] [2=替换]
        /// </summary>
        public int OperateType;

        /// <summary>
        /// 增加键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ModSwtPoolSyncItem CreateByAdd(object key, object value)
        {
            // OperateType 0 means add, 1 remove, 2 replace; the three factories differ only in
            // this value.
            return new ModSwtPoolSyncItem()
            {
                Key = key == null ? "null" : key.ToString(),
                Value = value,
                OperateType = 0,
            };
        }

        /// <summary>
        /// 删除键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ModSwtPoolSyncItem CreateByRemove(object key, object value)
        {
            return new ModSwtPoolSyncItem()
            {
                Key = key == null ? "null" : key.ToString(),
                Value = value,
                OperateType = 1,
            };
        }

        /// <summary>
        /// 替换键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ModSwtPoolSyncItem CreateByReplace(object key, object value)
        {
            return new ModSwtPoolSyncItem()
            {
                Key = key == null ? "null" : key.ToString(),
                Value = value,
                OperateType = 2,
            };
        }
    }
}

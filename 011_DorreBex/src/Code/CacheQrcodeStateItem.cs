namespace DorreBex.Code
{
    /// <summary>
    /// 扫码状态缓存
    /// </summary>
    public class CacheQrcodeStateItem
    {
        /// <summary>
        /// 公众号ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 扫码状态
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 绑定操作人
        /// </summary>
        public string bindOname { get; set; }


        /// <summary>
        /// State starts at 0, which makes a new item eligible for polling. bindOname is left null.
        /// </summary>
        public CacheQrcodeStateItem()
        {

            this.ID = "";
            this.State = 0;
        }
    }



}

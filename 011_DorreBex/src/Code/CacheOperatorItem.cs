namespace DorreBex.Code
{
    /// <summary>
    /// 公众号缓存
    /// </summary>
    public class CacheOperatorItem
    {
        /// <summary>
        /// 公众号ID
        /// </summary>
        public string Oname { get; set; }
        /// <summary>
        /// 关注的微信openID，下单授权需要
        /// </summary>
        public string OpenId { get; set; }
        /// <summary>
        /// 员工账号ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public string HeadImgUrl { get; set; }
        /// <summary>
        /// 是否关注1 关注 0未关注
        /// </summary>
        public int Subscribe { get; set; }

        /// <summary>
        /// Every string defaults to empty rather than null, and Subscribe to 0 (not followed).
        /// </summary>
        public CacheOperatorItem()
        {

            this.Oname = "";
            this.OpenId = "";
            this.ID = "";
            this.NickName = "";
            this.HeadImgUrl = "";
            this.Subscribe = 0;

        }
    }

   

}

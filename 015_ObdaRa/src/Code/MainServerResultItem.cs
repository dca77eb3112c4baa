namespace ObdaRa.Code
{
    /// <summary>
    /// 表示主服务返回的JSON消息结构定义
    /// </summary>
    public class MainServerResultItem
    {
        /// <summary>
        /// 返回结果,负数表示客户端错误,0表示正常执行,正数表示服务端返回
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 返回结果的详细信息
        /// </summary>
        public string Info { get; set; }

        /// <summary>
        /// 返回的数据（客服账号列表、链接信息等）
        /// </summary>
        public Newtonsoft.Json.Linq.JToken Data { get; set; }

        /// <summary>
        /// Code 为 0 表示成功
        /// </summary>
        public bool IsSuccess()
        {
            return Code == 0;
        }

        /// <summary>
        /// 由主服务返回的 JSON 对象得到结果
        /// </summary>
        public static explicit operator MainServerResultItem(Newtonsoft.Json.Linq.JObject jObject)
        {
            return jObject.ToObject<MainServerResultItem>() ?? new MainServerResultItem();
        }

        /// <summary>
        /// 结果的详细信息（Info）
        /// </summary>
        public static explicit operator string(MainServerResultItem item)
        {
            return item.Info;
        }

        public MainServerResultItem()
        {
            // Code starts at -2, a client-side error, so a reply that is never filled in reads as
            // a failure rather than success.
            Code = -2;
            Info = "初始化" + this.GetType().Module.Name + ",基础类型未找到或者客户端尚未初始化！";
        }
    }
}

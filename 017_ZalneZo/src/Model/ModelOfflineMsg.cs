namespace ZalneZo.Model
{
    /// <summary>
    /// 离线消息队列
    /// </summary>
    public class ModelOfflineMsg
    {
        /// <summary>
        /// 序号 Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 内部连接唯一标识userid
        /// </summary>
        public string Cid { get; set; }
        /// <summary>
        /// SessionId roomId customerId等对方id
        /// </summary>
        public string Sid { get; set; }
        /// <summary>
        /// 消息创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 消息类型 如：30303登录
        /// </summary>
        public string Tick { get; set; }
        /// <summary>
        /// 访客浏览器IP
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 访客ip地址
        /// </summary>
        public string IPMark { get; set; }
        /// <summary>
        /// 备注name
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Telephone { get; set; }
        /// <summary>
        /// 微信
        /// </summary>
        public string Wechat { get; set; }
        /// <summary>
        /// QQ
        /// </summary>
        public string QQ { get; set; }
        /// <summary>
        /// msg 字符串字段1
        /// </summary>
        public string Mark1 { get; set; }
        /// <summary>
        /// room/manager
        /// </summary>
        public string Mark2 { get; set; }
        ///<summary>
        /// username
        /// </summary>
        public string Mark3 { get; set; }
        /// <summary>
        /// 客服名字 
        /// </summary>
        public string Mark4 { get; set; }
        /// <summary>
        /// 协议方式  http/https 
        /// </summary>
        public string Mark5 { get; set; }
        /// <summary>
        /// 访客名字 
        /// </summary>
        public string Mark6 { get; set; }
        /// <summary>
        /// Mark7 to Mark10 are spare string fields with no meaning given here, kept free so more
        /// visitor data can travel without changing the type.
        /// </summary>
        public string Mark7 { get; set; }
        /// <summary>
        /// Every field is a string, including CreateTime and Tick, so callers must parse them and
        /// cope with null or empty values.
        /// </summary>
        public string Mark8 { get; set; }
        /// <summary>
        /// Tick holds a numeric message type code as text, so compare it as a string or parse it
        /// first.
        /// </summary>
        public string Mark9 { get; set; }
        /// <summary>
        /// Cid is this connection's own user id, while Sid is the other party's id, such as a
        /// session, room or customer id.
        /// </summary>
        public string Mark10 { get; set; }
    }

}

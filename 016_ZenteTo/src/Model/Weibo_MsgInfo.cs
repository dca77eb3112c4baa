using System;

namespace ZenteTo.Model
{
    /// <summary>
    /// 微博消息信息实体类
    /// </summary>
    public class Weibo_MsgInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Weibo_MsgInfo() { }

        #region 属性
        //主键
        public string ID{ get; set; }

        //企业
        public string Company_UID{ get; set; }

        //记录消息ID
        public string Msg_Follow { get; set; }

        //微博描述
        public string Msg_Description { get; set; }

        //消息类型
        public string Msg_Type { get; set; }

        //消息子类型
        public string Msg_SubType { get; set; }

        //接收人ID
        public string Receiver_ID { get; set; }

        //发送人ID
        public string Sender_ID { get; set; }

        //慎微通员工ID
        public string SWT_CS_ID { get; set; }

        //慎微通员工名称
        public string SWT_CS_Name { get; set; }

        //慎微通消息分类
        public string SWT_MsgType { get; set; }

        //时间
        public DateTime Created_at { get; set; }

        //消息内容
        public string Msg_Text { get; set; }

        //消息数据
        public string Msg_Data { get; set; }

        //URL解码消息数据
        public string Msg_Data_UrlEncode { get; set; }

        //完整消息JSON
        public string Msg_Full { get; set; }

        //发送状态
        public string Send_State { get; set; }

        //标志
        public string State { get; set; }

        //实际Ticks，为搜索使用
        public long Ticks { get; set; }

        //爬虫操作标识
        public string Operate_Flag { get; set; }

        //创建时间
        public DateTime Create_Time { get; set; }

        //修改时间
        public DateTime Update_Time { get; set; }

        #endregion
    }
}

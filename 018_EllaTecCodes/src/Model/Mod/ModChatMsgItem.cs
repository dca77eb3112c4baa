/*
 * Holds one chat message: the constructor fills defaults, GetJson turns the message into a JObject
 * with a time format chosen by source and date, and MsgContent_RemoveFormat pulls the text out by
 * app type. GetJson writes the URL-decoded text back into MsgContent for Evaluate messages, so
 * later readers and calls see the decoded text.
 */
using System;
using System.Media;
using System.Web;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;


namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatMsgItem
    {
        public ModChatMsgItem()
        {
            // Strings start empty rather than null because GetJson calls Replace and RemoveHtmlTag
            // on MsgContent, which would throw on null.
            MsgID = MsgContent = "";
            IsSystemAutoMsg = false;
            // New messages count as read unless a caller clears this flag.
            IsRead = true;
            IsVisitorReadKfMsg = false;

            VideoID = VideoToText = "";
            VideoTimeLength = 0;
            HiddenContent = "";
            IsChatGPT = false;

            IsCheHui = IsSubmitZhiShiKu = IsCanCheHui = false;

            IsCurrentGuiShuOpeartorMsg = IsTuoGuanHuifu = false;

            IsRobot = false;
            // Stamped with local time when the object is built, not when the message is sent.
            ClientSideTime = DateTime.Now;
        }
        #region 属性
        /// <summary>
        /// 消息状态标记------为布受控 撤回
        /// </summary>
        public bool IsCheHui { get; set; }
        /// <summary>
        /// 是否托管回复
        /// </summary>
        public bool IsTuoGuanHuifu { get; set; }


        /// <summary>
        /// 是否下载：用于文件消息
        /// </summary>
        public bool IsDownLoad { get; set; }


        /// <summary>
        /// 消息内容
        /// </summary>
        public string MsgContent { get; set; }
        /// <summary>
        /// 客户端的消息时间
        /// </summary>
        public DateTime ClientSideTime { get; set; }
        /// <summary>
        /// 视频时长
        /// </summary>
        public int VideoTimeLength { get; set; }

        //============================================内部字段，供系统内部处理使用
        //==========================================扩展属性-需要时实现，不影响老的属性返回
        /// <summary>
        /// 是否机器人
        /// </summary>
        public bool IsRobot { get; set; }
        #endregion

        #region 外部可调用方法
        /// <summary>
        /// 获取消息的object转json格式 
        /// </summary>
        /// <returns></returns>
        public JObject GetJson()
        {
            JObject jObject = new JObject();

            jObject.Add(ConstJsonProperty.MsgItem_MsgID_String, MsgID);
            jObject.Add(ConstJsonProperty.MsgItem_IsRead_String, IsRead);
            jObject.Add(ConstJsonProperty.MsgItem_IsCheHui_String, IsCheHui);
            jObject.Add(ConstJsonProperty.MsgItem_IsCanCheHui_String, IsCanCheHui);
            jObject.Add(ConstJsonProperty.MsgItem_IsCurrentGuiShuOpeartorMsg_String, IsCurrentGuiShuOpeartorMsg);//为true时才是当前柜台发送的消息
            // This flag, IsSubmitZhiShiKu and IsChatGPT go out as 1 or 0, while the other flags go
            // out as JSON booleans.
            jObject.Add(ConstJsonProperty.MsgItem_IsVisitorReadKfMsg_String, IsVisitorReadKfMsg ? 1 : 0);

            // MsgType is written as its enum name and MsgSource as its integer value.
            jObject.Add(ConstJsonProperty.MsgItem_MsgType_String, MsgType.ToString());
            jObject.Add(ConstJsonProperty.MsgItem_MsgSoureType_String, (int)MsgSource);

            //增加了时间标记化
            if (MsgSource == EnumMsgSource.Track)
            {
                // Track messages always get the full year-to-second time, whatever day they fall
                // on.
                jObject.Add(ConstJsonProperty.MsgItem_MsgTime_String, MsgTime.ToDateTimeFormat_YMDHMS_String());
            }
            else if (MsgTime.ToDateTimeFormat_YMD_String() == DateTime.Now.ToDateTimeFormat_YMD_String())
            {
                // Today's messages show only the time: a message from today at 14:05:09 gives the
                // HMS form, and one from yesterday falls to the month-day-time branch below.
                jObject.Add(ConstJsonProperty.MsgItem_MsgTime_String, MsgTime.ToDateTimeFormat_HMS_String());
            }
            else
            {
                jObject.Add(ConstJsonProperty.MsgItem_MsgTime_String, MsgTime.ToDateTimeFormat_MDHMS_String());
            }

            jObject.Add(ConstJsonProperty.MsgItem_IsSubmitZhiShiKu_String, IsSubmitZhiShiKu ? 1 : 0);//已提交到知识库的标记
            jObject.Add(ConstJsonProperty.MsgItem_MsgOperator_String, MsgOperator);

            // The decoded text replaces MsgContent itself, so each call on an Evaluate message
            // decodes it once more.
            if (MsgSource == EnumMsgSource.Evaluate)
            {
                //格式化客户端的好评差评消息内容
                MsgContent = HttpUtility.UrlDecode(MsgContent);
            }
            // Only the output is changed: every occurrence of the first host is swapped for the
            // second, and MsgContent keeps the original text.
            jObject.Add(ConstJsonProperty.MsgItem_MsgContent_String, MsgContent.Replace(SystemPara.SWT_WXBIZ_SERVER_HOSTMoni, SystemPara.SWT_WXBIZ_SERVER_HOST));

            jObject.Add(ConstJsonProperty.MsgItem_VideoID_String, VideoID);
            jObject.Add(ConstJsonProperty.MsgItem_VideoTimeLength_String, VideoTimeLength);
            jObject.Add(ConstJsonProperty.MsgItem_VideoToText_String, VideoToText);

            jObject.Add(ConstJsonProperty.MsgItem_IsSystemAutoMsg_String, IsSystemAutoMsg);
            jObject.Add(ConstJsonProperty.MsgItem_Ticks_String, Ticks);
            jObject.Add(ConstJsonProperty.MsgItem_Lkb_Swt_String, Lkb_Swt);

            jObject.Add(ConstJsonProperty.MsgItem_IsDownLoad_String, IsDownLoad);
            // True only for visitor text messages whose content, once HTML tags are stripped,
            // contains a phone number.
            jObject.Add(ConstJsonProperty.MsgItem_IsRobotJieDa_String, MsgSource == EnumMsgSource.Visitor
                && MsgType == EnumMsgType.Text && EllaTec.Codes.Common.StringUtil.IsContainsPhone(MsgContent.RemoveHtmlTag()));
            jObject.Add(ConstJsonProperty.MsgItem_IsChatGPT_String, IsChatGPT ? 1 : 0);

            return jObject;
        }
        /// <summary>
        /// 服务端独用---按应用类型取出消息内容
        /// </summary>
        /// <returns></returns>
        public string MsgContent_RemoveFormat(EnumAppType chatAppType)
        {
            // Any parse error, or a missing WZ property (its null value throws on ToString), drops
            // to the catch and returns the raw content.
            try
            {
                string keStr = MsgContent;
                // For WB, MsgContent must be a JSON object whose WZ property holds the text; other
                // app types return the content unchanged.
                if (chatAppType == EnumAppType.WB)
                {
                    JObject wz = JObject.Parse(keStr);
                    keStr = wz["WZ"].ToString();
                }
                return keStr;
            }
            catch (Exception)
            {
                return MsgContent;
            }
        }
        #endregion
    }
}

/*
 * Builds the record of a visitor to be blocked, either from a raw JSON string or from a V_visitors
 * object, and reports through an out tuple whether that record is usable. Both constructors follow
 * the same steps: set defaults, map extendfield3 to a channel, stamp the times and the current
 * login and site from PublicData, read the cid, then validate. The tuple's first item is true only
 * when the cid is non-empty and the channel is known. Otherwise the second item holds the reason
 * or an exception message. Exceptions raised while building are caught and returned this way
 * rather than thrown.
 */
using HistoryRecord.Common;
using HistoryRecord.Model.SqliteModel.Chart;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace HistoryRecord.Model.SecurityProtection
{
    public class MaliciousVisitor
    {

        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            get;
            set;
        }

        /// <summary>
        /// 商务通账号
        /// </summary>
        public string SWTID
        {
            get;
            set;
        }

        /// <summary>
        /// 客户唯一标识符
        /// </summary>
        public string CID
        {
            get;
            set;
        }

        /// <summary>
        /// 渠道;0:微信访客；1：易企秀访客；2：短信访客；3：投票adc访客；4：h5留资问答访客；5：订阅号访客；6：系统对话访客；7：数字展厅访客；8：系统户型
        /// </summary>
        public int Channel
        {
            // These constructors only set 6 (for extendfield3 "1" or "8") or -1 for anything else.
            get;
            set;
        }

        /// <summary>
        /// 渠道唯一标识ID
        /// </summary>
        public string ChannelVisitorID
        {
            get;
            set;
        }

        /// <summary>
        /// 渠道客户昵称
        /// </summary>
        public string ChannelNickname
        {
            get;
            set;
        }

        /// <summary>
        /// 渠道客户头像url
        /// </summary>
        public string ChannelHeadImgUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get;
            set;
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP
        {
            get;
            set;
        }

        /// <summary>
        /// 数据来源时间戳
        /// </summary>
        public long DataTick
        {
            get;
            set;
        }

        /// <summary>
        /// 屏蔽原因
        /// </summary>
        public string BlockReason
        {
            get;
            set;
        }

        /// <summary>
        /// 访客触发时间
        /// </summary>
        public DateTime BeginTime
        {
            get;
            set;
        }

        /// <summary>
        /// 屏蔽失效时间
        /// </summary>
        public DateTime ExpirationTime
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// 实例化对象构造函数
        /// </summary>
        /// <param name="strJson"></param>
        /// <param name="ConstructionResult"></param>
        public MaliciousVisitor(string strJson, out Tuple<bool, string> ConstructionResult)
        {
            // Set before the try so a failed parse still leaves these strings empty. ID,
            // ChannelNickname, ChannelHeadImgUrl and BlockReason are never set here and stay null,
            // and BeginTime and ExpirationTime stay DateTime.MinValue.
            SWTID = string.Empty;
            CID = string.Empty;
            CreateTime = DateTime.Now;
            UpdateTime = DateTime.Now;
            IP = string.Empty;
            DataTick = 0;
            Remark = string.Empty;

            // flag stays false unless every check passes, so any exception or failed check yields
            // (false, message).
            bool flag = false;
            string errorMsg = string.Empty;
            try
            {
                // JObject.Parse throws on malformed text or when the top-level JSON is not an
                // object, and that lands in the catch below.
                JObject dataJson = JObject.Parse(strJson);//数据json对象
                // A missing key becomes "" instead of throwing, which then falls to the
                // unknown-channel branch.
                string extendfield3 = dataJson["extendfield3"]?.ToString() ?? string.Empty;//渠道类型
                switch (extendfield3)
                {
                    // For example, extendfield3 "8" gives Channel 6, ChannelVisitorID from
                    // extendfield12 and IP from "ip".
                    case "1":
                    case "8":
                        this.Channel = 6;
                        ChannelVisitorID = dataJson["extendfield12"]?.ToString() ?? string.Empty;
                        this.IP = dataJson["ip"]?.ToString() ?? string.Empty;//访客ip地址
                        break;
                    default:
                        // ChannelVisitorID is left null here and IP keeps its empty default.
                        this.Channel = -1;//未知渠道
                        break;
                }
                CreateTime = DateTime.Now;
                UpdateTime = DateTime.Now;
                // If HistoryInitData is null, the exception is caught below after Channel is set
                // but before CID is read.
                CreateUser = PublicData.Instance.HistoryInitData.loginname;
                SWTID = PublicData.Instance.HistoryInitData.websiteid;
                CID = dataJson["cid"]?.ToString() ?? string.Empty;//获取访客cid值
                // The cid is checked first, so an empty cid with an unknown channel reports the
                // cid message. For example, cid "abc" with extendfield3 "3" gives (false,
                // "未知访客渠道类型"), and cid "abc" with extendfield3 "1" gives (true, "").
                if (string.IsNullOrEmpty(CID))
                { errorMsg = "构建恶意访客对象时，获取到的访客cid为空"; }
                else
                {
                    if (Channel == -1)
                    { errorMsg = "未知访客渠道类型"; }
                    else
                    { flag = true; }
                }
            }
            catch (Exception e)
            {
                // Only the exception text goes back to the caller; the full input goes to the
                // debug log.
                errorMsg = e.Message;
                Logger.debug($"微聊恶意访客处理中，构建对象发生异常, 数据：{strJson}, 异常信息：{e.Message}");
            }

            // Callers must check Item1 before using the object, because on failure its fields may
            // be only partly filled.
            ConstructionResult = new Tuple<bool, string>(flag, errorMsg);
        }

        /// <summary>
        /// 实例化对象构造函数
        /// </summary>
        /// <param name="v"></param>
        /// <param name="ConstructionResult"></param>
        public MaliciousVisitor(V_visitors v, out Tuple<bool, string> ConstructionResult)
        {
            SWTID = string.Empty;
            CID = string.Empty;
            CreateTime = DateTime.Now;
            UpdateTime = DateTime.Now;
            IP = string.Empty;
            DataTick = 0;
            Remark = string.Empty;

            bool flag = false;
            string errorMsg = string.Empty;
            try
            {
                // A null v throws here and is caught below. Unlike the JSON path, extendfield12,
                // ip and cid are copied as they are, so each can be null, and a null ip overwrites
                // the empty IP default.
                string extendfield3 = v.extendfield3;//渠道类型
                switch (extendfield3)
                {
                    case "1":
                    case "8":
                        this.Channel = 6;
                        ChannelVisitorID = v.extendfield12;
                        this.IP = v.ip; //访客ip地址
                        break;
                    default:
                        this.Channel = -1;//未知渠道
                        break;
                }
                CreateTime = DateTime.Now;
                UpdateTime = DateTime.Now;
                CreateUser = PublicData.Instance.HistoryInitData.loginname;
                SWTID = PublicData.Instance.HistoryInitData.websiteid;
                // The IsNullOrEmpty check below treats a null cid the same as an empty one.
                CID = v.cid;//获取访客cid值
                if (string.IsNullOrEmpty(CID))
                { errorMsg = "构建恶意访客对象时，获取到的访客cid为空"; }
                else
                {
                    if (Channel == -1)
                    { errorMsg = "未知访客渠道类型"; }
                    else
                    { flag = true; }
                }
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
                // The object is serialized for the log, so a null v appears as "null".
                Logger.debug($"微聊恶意访客处理中，构建对象发生异常, 数据：{JsonConvert.SerializeObject(v)}, 异常信息：{e.Message}");
            }

            ConstructionResult = new Tuple<bool, string>(flag, errorMsg);
        }
    }
}

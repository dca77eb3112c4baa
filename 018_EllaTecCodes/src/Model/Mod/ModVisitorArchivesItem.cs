/*
 * Holds one visitor's archive record (contact details, classification, timestamps and three spare
 * string parameters) and builds a JObject from it for a client. GetJson copies the record's fields
 * and then reads an optional ModSwtPoolSyncItem for two things: whether archive submission is
 * switched on for the session, and a colour plus URL-decoded settings matched to the visitor type.
 * With a null sync item only the copied fields and IsOpenSubmitArchive set to false are written.
 * The constructor gives most string fields an empty value and sets VisitorType and Age to -1.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 访客档案实体项
    /// </summary>
    public class ModVisitorArchivesItem
    {
        /// <summary>访客的签名</summary>
        public string SignInfo { get; set; } = "";
        /// <summary>访客浏览过的地址（逗号分隔）</summary>
        public string VisitUrls { get; set; } = "";

        /// <summary>访客喜好（1/2/其他）</summary>
        public int VisitorLike { get; set; }
        public string VisitorIP { get; set; } = "";
        public string VisitorLocation { get; set; } = "";
        /// <summary>中奖QQ（&lt;=0 为没有）</summary>
        public int WinningQQ { get; set; }

        /// <summary>档案等级（-1 及以下为没有等级）</summary>
        public int Level { get; set; } = -1;

        /// <summary>
        /// The constructor sets this to an empty string, and GetJson does not write it.
        /// </summary>
        public string ID { get; set; }


        [Description("姓名")]
        public string Name { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        [Description("电话")]
        public string Mobile { get; set; }
        /// <summary>
        /// 微信号
        /// </summary>
        [Description("微信")]
        public string WXCode { get; set; }
        /// <summary>
        /// 归属客服
        /// </summary>
        [Description("归属客服")]
        public string GuiShuOperator { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [Description("备注")]
        public string Remark { get; set; }
        /// <summary>
        /// 访客类别
        /// </summary>
        [Description("访客类别")]
        public int VisitorType { get; set; }
        /// <summary>
        /// QQ
        /// </summary>
        [Description("QQ")]
        public string QQ { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        [Description("性别")]
        public int Sex { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        [Description("年龄")]
        public int Age { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [Description("标签")]
        public string Tag { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        [Description("邮箱")]
        public string Email { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        [Description("地址")]
        public string Address { get; set; }
        /// <summary>
        /// 百度聆音回访地址
        /// </summary>
        [Description("百度聆音回访地址")]
        public string BaiduLingYinUrl { get; set; }


        /// <summary>
        /// The constructor does not assign this, so it stays DateTime.MinValue until set, and
        /// GetJson writes it unchanged.
        /// </summary>
        public DateTime CreateTime { get; set; }

        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 参数3
        /// </summary>
        public string param3 { get; set; }

        /// <summary>
        /// 参数4
        /// </summary>
        public string param4 { get; set; }

        /// <summary>
        /// 参数5
        /// </summary>
        public string param5 { get; set; }

        /// <summary>
        /// swtItem may be null. Fields are written first, then the submission flag, then the colour
        /// data, which is added only when swtItem is present.
        /// </summary>
        public JObject GetJson(ModSwtPoolSyncItem swtItem)
        {
            JObject result = new JObject();
            result["Name"] = Name;
            result["Mobile"] = Mobile;
            result["WXCode"] = WXCode;
            result["GuiShuOperator"] = GuiShuOperator;
            result["Remark"] = Remark;
            result["VisitorType"] = VisitorType;
            result["QQ"] = QQ;
            result["Sex"] = Sex;
            result["Age"] = Age;
            result["Email"] = Email;
            result["Tag"] = Tag;
            result["Address"] = Address;
            result["BaiduLingYinUrl"] = BaiduLingYinUrl;

            result["CreateTime"] = CreateTime;
            result["UpdateTime"] = UpdateTime;

            result["param3"] = param3;
            result["param4"] = param4;
            result["param5"] = param5;

            // Stays false unless every check below passes, so the key is written even when no
            // settings are available.
            bool isOpenSubmitArchive = false;
            //判断会话提交访客档案的权限
            ModSwtFunctionAuthItem sfunc = swtItem != null ? swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.SubmitArchive) : null;
            // A non-null sfunc implies swtItem is non-null, because of the ternary above. The
            // function must be open (Isopen 1), its AuthMaxTime must be later than the local
            // clock, and both setting keys must exist before either value is read.
            if (sfunc != null && sfunc.Isopen == 1 && sfunc.AuthMaxTime > DateTime.Now &&
                swtItem.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.SubmitArchiveUrl) &&
                swtItem.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.IsOpenSubmitArchive))
            {
                bool isopen = false;
                // Only a setting that converts to 1 turns submission on. Any other value leaves it
                // off.
                if (swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.IsOpenSubmitArchive).ToInt() == 1)
                {
                    isopen = true;
                }
                // The submission URL must also be non-empty. An open flag with a blank URL still
                // gives false.
                if (isopen && ((string)swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.SubmitArchiveUrl)).IsNotEmpty())
                {
                    //开启了会话提交访客档案
                    isOpenSubmitArchive = true;
                }
            }
            result.Add("IsOpenSubmitArchive", isOpenSubmitArchive);

            if (swtItem != null)
            {
                // Added whenever swtItem exists, even for the default VisitorType of -1.
                result.Add("VisitorTypeColor", SwtVisitorTypeColorUtil.GetVisitorTypeColorByIndex(VisitorType));
                if (swtItem != null && !string.IsNullOrEmpty(swtItem.SiteId) &&
                    swtItem.SwtLoginResult.ColorKind0 != null && swtItem.SwtLoginResult.ColorKind0.Count > 0)
                {
                    //访客等级设置匹配
                    int index = swtItem.SwtLoginResult.ColorKind0.IndexOf(VisitorType.ToString());
                    // ColorKind0 and ColorKind1 act as parallel lists. For example, with
                    // VisitorType 3 and ColorKind0 ["1","3"], index is 1, and ColorKind1[1] is
                    // used only if ColorKind1 has at least 2 entries. The Count check prevents an
                    // out-of-range read when ColorKind1 is shorter.
                    if (index != -1 && swtItem.SwtLoginResult.ColorKind1.Count > index)
                    {
                        //查找到这个访客的下标  取这个下标对应的设置
                        string ColorKind1item = swtItem.SwtLoginResult.ColorKind1[index];
                        if (!string.IsNullOrEmpty(ColorKind1item))
                        {
                            // The decoded text is added as a plain string and is not parsed, so
                            // the client receives it as-is. An empty entry adds no JsonData key.
                            string jsonstr = HttpUtility.UrlDecode(ColorKind1item);
                            result.Add("JsonData", jsonstr);
                        }
                    }
                }
            }
            return result;
        } 
        /// <summary>
        /// Property initializers run before this body. BaiduLingYinUrl and param3 to param5 are not
        /// assigned here and stay null, so GetJson writes them as null.
        /// </summary>
        public ModVisitorArchivesItem()
        {
            ID = "";
            Name = "";
            Mobile = "";
            WXCode = "";
            GuiShuOperator = "";
            Remark = "";
            VisitorType = -1;
            QQ = "";
            Sex = 0;
            Age = -1;
            Tag = "";
            Email = "";
            Address = "";

        }
    }
}

using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 功能验证开关
    /// </summary>
    public class ModSwtFunctionAuthItem
    {
        /// <summary>
        /// 功能验证键
        /// </summary>
        public EnumSwtFunctionAuth AuthKey { get; set; }

        /// <summary>
        /// 是否开启 0：关闭 1：开启
        /// </summary>
        public int Isopen { get; set; }

        /// <summary>
        /// 验证次数 0：无次数限制
        /// </summary>
        public int AuthCount { get; set; }

        /// <summary>
        /// 验证时间
        /// </summary>
        public DateTime AuthMaxTime { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string AuthOther { get; set; }

        /// <summary>
        /// 账户信息
        /// </summary>
        public GroupInfo GroupInfo { get; set; }


        /// <summary>
        /// 获取Json
        /// </summary>
        public JObject GetJson()
        {
            // Only Isopen, AuthCount, AuthMaxTime and AuthOther are written; AuthKey and GroupInfo
            // are left out, so a reader of this JSON cannot tell which feature or account groups
            // an entry belongs to.
            JObject jb = new JObject();
            jb.Add("Isopen", Isopen);
            jb.Add("AuthCount", AuthCount);
            // The expiry is written through the year-month-day formatter, so any time of day held
            // in AuthMaxTime does not appear in the JSON.
            jb.Add("AuthMaxTime", BelnoRix.ToDateTimeFormat_YMD_String(AuthMaxTime));
            // A null AuthOther is still added, as a JSON null value rather than a missing
            // property.
            jb.Add("AuthOther", AuthOther);
            return jb;
        }

    }

    /// <summary>
    /// 组织者信息
    /// </summary>
    public class GroupInfo
    {
        /// <summary>
        /// 账户分组
        /// </summary>
        public List<DomainGroup> groups { get; set; }

        /// <summary>
        /// 默认账户分组
        /// </summary>
        public DefaultGroupInfo defaultgroups { get; set; }
    }

    /// <summary>
    /// 账户分组
    /// </summary>
    public class DomainGroup
    {
        /// <summary>
        /// 账号组
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 可用域
        /// </summary>
        public List<string> domains { get; set; }

        /// <summary>
        /// 允许访问的账户
        /// </summary>
        public List<string> userloginnames { get; set; }
    }

    /// <summary>
    /// 默认账户分组
    /// </summary>
    public class DefaultGroupInfo
    {
        /// <summary>
        /// 允许访问的账户
        /// </summary>
        public List<string> userloginnames { get; set; }
    }
}

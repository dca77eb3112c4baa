/*
 * Holds one merchant's authorization state as plain settable properties: login and token flags,
 * the auth key, level, type and item list, the login serial, mode, account and DES key/vector, and
 * the site's purview, operator count, validity dates and domain. Nothing here reads or checks
 * these values; callers fill and read them directly.
 */
using System;

namespace EllaTec.Codes.Model.Mod
{
    //[商家授权信息]
    public class ModSwtSiteAuthInfo
    {
        /// <summary>轮询成功后置为 true</summary>
        public bool IsOnlyLogin { get; set; }
        public bool IsAuthToken { get; set; }
        public bool IsAppLoggedIn { get; set; }

        /// <summary>
        /// Most strings start empty rather than null, but SitePurview and SiteWebdomain are left
        /// null and the two dates start at DateTime.MinValue until assigned.
        /// </summary>
        public string AuthKey { get; set; } = "";
        public int AuthLevel { get; set; }
        public int AuthType { get; set; }
        /// <summary>授权项（以 | 分隔）</summary>
        public string[] AuthItems { get; set; } = new string[0];
        /// <summary>授权登录的序列号、方式、账号和 DES 密钥/向量</summary>
        public string AuthSn { get; set; } = "";
        public string AuthMode { get; set; } = "";
        public string AuthAccount { get; set; } = "";
        public string DesKey { get; set; } = "";
        public string DesIv { get; set; } = "";

        //[是否已加载授权]
        public bool IsLoadAuthOK { get; set; }
        //[按钮刷新首页授权标志]
        public bool IsRefreshHomeAuth { get; set; }
        //[商家权限]
        public string SitePurview { get; set; }
        //[商家子账号数量]
        public int SiteOperatorCount { get; set; }
        //[域名开始使用日期]
        public DateTime SiteStartdate { get; set; }
        //[域名截至日期]
        public DateTime SiteExpiredate { get; set; }
        //[网站域名]
        public string SiteWebdomain { get; set; }

        //[构造函数]
        public ModSwtSiteAuthInfo()
        {
            // Both flags start false, the same as the bool default; no other member is touched
            // here.
            this.IsLoadAuthOK = false;
            this.IsRefreshHomeAuth = false;
        }
    }
}

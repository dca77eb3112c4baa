using System;

namespace EllaTec.Codes.Model.Mod
{
    //[商家授权信息]
    public class ModSwtSiteAuthInfo
    {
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
            // Both flags start false so the licence counts as not loaded until a load sets it. The
            // dates are not set here and stay DateTime.MinValue until assigned.
            this.IsLoadAuthOK = false;
            this.IsRefreshHomeAuth = false;
        }
    }
}

/*
 * Holds independent on/off flags, one per named channel, with no logic linking them. A new
 * instance starts with every flag false, and callers switch individual flags on afterward.
 */
namespace EllaTec.Codes.Dal {
    //广告渠道--------------------------------------
    public class GuestsWaitTimeoutAutoReplySetting {
        //百度推广
        public bool BaiDuTG_ZNZX { set; get; }

        //字节跳动广告
        public bool ByteDanceTG { set; get; }

        //搜狗推广
        public bool SouGouTG_ZNZX { set; get; }

        //神马推广
        public bool ShenMaTG_ZNZX { set; get; }

        //腾讯广告
        public bool QQAdvert_ZNZX { set; get; }

        //B站广告
        public bool BilibiliAdvert_ZNZX { set; get; }

        //360推广
        public bool _360TG_ZNZX { set; get; }

        //微博
        public bool WeiBo { set; get; }

        /// <summary>
        /// LKB, WKB and BDMA carry no label, unlike the flags around them. Each is a plain flag
        /// that starts false.
        /// </summary>
        public bool LKB { set; get; }

        public bool WKB { set; get; }

        public bool BDMA { set; get; }

        //机器人引导
        public bool Robot { set; get; }

        //落地页
        public bool LandingPage { set; get; }

        //抖音
        public bool DouYinKF { set; get; }
        
        //构造-------------------------
        public GuestsWaitTimeoutAutoReplySetting() {
            // Every assignment here equals the C# default for bool, so the constructor only spells
            // out the all-off starting state. BilibiliAdvert_ZNZX is the one flag not listed, yet
            // it also starts false through that default.
            BaiDuTG_ZNZX = false;
            BDMA = false;
            ByteDanceTG = false;
            LandingPage = false;
            LKB = false;
            QQAdvert_ZNZX = false;
            Robot = false;
            ShenMaTG_ZNZX = false;
            SouGouTG_ZNZX = false;
            WeiBo = false;
            WKB = false;
            _360TG_ZNZX = false;
            DouYinKF = false;
        }
    }
}

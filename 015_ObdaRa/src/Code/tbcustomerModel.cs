using System;

namespace ObdaRa.Code
{
    public partial class tbcustomerModel
    {
        /// <summary>
        /// Every field gets a non-null default here, so code that reads a new record can call
        /// string members or write it out without null checks. Fields set later to null lose this.
        /// </summary>
        public tbcustomerModel()
        {
            // An empty id is only a placeholder. Two new records share it until one is assigned,
            // so a new record's id cannot tell it apart from another.
            id = "";
            externaluserid = "";
            appid = "";
            nickname = "";
            avatar = "";
            // Gender, the counts and ticks start at zero. Zero for gender is simply the default
            // here and is not checked against any range.
            gender = 0L;
            remarkname = "";
            // DateTime.MinValue marks that no call time has been recorded yet. Any comparison or
            // elapsed-time math on lastcalltime must treat it as "never", or it gives a span of
            // roughly two thousand years.
            lastcalltime = DateTime.MinValue;
            // The visit and message counters start at zero and are long, so a new record reports
            // no activity until the counts are raised.
            visitcount = 0L;
            sendmsgcount = 0L;
            landingpageurl = "";
            sourcekfid = "";
            sourcekfurlid = "";
            // Ticks starts at zero and is not derived from crtime. The two are independent unless
            // other code keeps them in step.
            ticks = 0L;
            // DateTime.Now is local time with Kind set to Local. Records built in different time
            // zones, or across a clock change, will not compare consistently with UTC values.
            crtime = DateTime.Now;
            // The fifteen param fields default to empty text, the same as the named contact
            // fields.
            param1 = "";
            param2 = "";
            param3 = "";
            param4 = "";
            param5 = "";
            param6 = "";
            param7 = "";
            param8 = "";
            param9 = "";
            param10 = "";
            param11 = "";
            param12 = "";
            param13 = "";
            param14 = "";
            param15 = "";
            wxcode = "";
            phonenumber = "";
            guishu = "";
            visitortype = "";
            remark = "";
            tags = "";
            qq = "";
            email = "";
            address = "";
        }

        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// externaluserid
        /// </summary>
        public string externaluserid { get; set; }
        /// <summary>
        /// appid
        /// </summary>
        public string appid { get; set; }
        /// <summary>
        /// nickname
        /// </summary>
        public string nickname { get; set; }
        /// <summary>
        /// avatar
        /// </summary>
        public string avatar { get; set; }
        /// <summary>
        /// gender
        /// </summary>
        public long gender { get; set; }
        /// <summary>
        /// remarkname
        /// </summary>
        public string remarkname { get; set; }
        /// <summary>
        /// lastcalltime
        /// </summary>
        public DateTime lastcalltime { get; set; }
        /// <summary>
        /// visitcount
        /// </summary>
        public long visitcount { get; set; }
        /// <summary>
        /// sendmsgcount
        /// </summary>
        public long sendmsgcount { get; set; }
        /// <summary>
        /// landingpageurl
        /// </summary>
        public string landingpageurl { get; set; }
        /// <summary>
        /// sourcekfid
        /// </summary>
        public string sourcekfid { get; set; }
        /// <summary>
        /// sourcekfurlid
        /// </summary>
        public string sourcekfurlid { get; set; }
        /// <summary>
        /// ticks
        /// </summary>
        public long ticks { get; set; }
        /// <summary>
        /// crtime
        /// </summary>
        public DateTime crtime { get; set; }
        /// <summary>
        /// param1
        /// </summary>
        public string param1 { get; set; }
        /// <summary>
        /// param2
        /// </summary>
        public string param2 { get; set; }
        /// <summary>
        /// param3
        /// </summary>
        public string param3 { get; set; }
        /// <summary>
        /// param4
        /// </summary>
        public string param4 { get; set; }
        /// <summary>
        /// param5
        /// </summary>
        public string param5 { get; set; }
        /// <summary>
        /// param6
        /// </summary>
        public string param6 { get; set; }
        /// <summary>
        /// param7
        /// </summary>
        public string param7 { get; set; }
        /// <summary>
        /// param8
        /// </summary>
        public string param8 { get; set; }
        /// <summary>
        /// param9
        /// </summary>
        public string param9 { get; set; }
        /// <summary>
        /// param10
        /// </summary>
        public string param10 { get; set; }
        /// <summary>
        /// param11
        /// </summary>
        public string param11 { get; set; }
        /// <summary>
        /// param12
        /// </summary>
        public string param12 { get; set; }
        /// <summary>
        /// param13
        /// </summary>
        public string param13 { get; set; }
        /// <summary>
        /// param14
        /// </summary>
        public string param14 { get; set; }
        /// <summary>
        /// param15
        /// </summary>
        public string param15 { get; set; }

        /// <summary>
        /// 微信号
        /// </summary>
        public string wxcode { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string phonenumber { get; set; }
        /// <summary>
        /// 归属
        /// </summary>
        public string guishu { get; set; }
        /// <summary>
        /// 访客类型
        /// </summary>
        public string visitortype { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 标签
        /// </summary>
        public string tags { get; set; }
        /// <summary>
        /// QQ号
        /// </summary>
        public string qq { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }

    }
}

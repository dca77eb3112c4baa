using System;

namespace ZalneZo.Model
{
    /// <summary>
    /// Plain data holder with no logic or validation, so any value, including null, is accepted as
    /// set. There are no serialization attributes, so a reflection-based serializer such as
    /// Newtonsoft.Json maps properties by their exact names. Renaming a property, or fixing a
    /// spelling such as lngdispalyname or peldetra_ragin, changes the key it is read from and written
    /// to.
    /// </summary>
    public class VisitorInfo
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// 客户显示名称
        /// </summary>
        public string lngdispalyname { get; set; }
        /// <summary>
        /// 监控描述
        /// </summary>
        public string monitorDescribe { get; set; }
        /// <summary>
        /// 访客Id
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 访客会话 groupId
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 访问会话 id
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// 访客会话id
        /// </summary>
        public string sessionid { get; set; }
        /// <summary>
        /// 访客名
        /// </summary>
        public string cname { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string adminnote { get; set; }
        /// <summary>
        /// 会话类型 VI
        /// </summary>
        public string chatkind { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public int? colors { get; set; }
        /// <summary>
        /// 颜色名
        /// </summary>
        public string colornames { get; set; }
        /// <summary>
        /// 访客ip
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// 访客所在地
        /// </summary>
        public string lng { get; set; }
        /// <summary>
        /// 访客操作系统
        /// </summary>
        public string os { get; set; }
        /// <summary>
        /// 客户端屏幕分辨率
        /// </summary>
        public string resolution { get; set; }
        /// <summary>
        /// 客户端颜色位数
        /// </summary>
        public int? monitor { get; set; }
        /// <summary>
        /// 客户浏览器信息
        /// </summary>
        public string browser { get; set; }
        /// <summary>
        /// 第一次访问时间
        /// </summary>
        public string firstvisit { get; set; }
        /// <summary>
        /// 上次访问时间
        /// </summary>
        public string lastvisit { get; set; }
        /// <summary>
        /// 访问次数
        /// </summary>
        public string visitcount { get; set; }
        /// <summary>
        /// 浏览页数
        /// </summary>
        public string pvcount { get; set; }
        /// <summary>
        /// 来访网址
        /// </summary>
        public string pageurl { get; set; }
        /// <summary>
        /// 评价
        /// </summary>
        public string pingjia { get; set; }
        /// <summary>
        /// 客服名
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 所属客服信息 客服名+技能组名+组ID
        /// </summary>
        public string Operators { get; set; }
        /// <summary>
        /// 会话进行时间
        /// </summary>
        public int? timespan { get; set; }
        /// <summary>
        /// 访客的会话条数
        /// </summary>
        public int? wordscount { get; set; }
        /// <summary>
        /// 客服的会话条数
        /// </summary>
        public int? owordscount { get; set; }
        /// <summary>
        /// 访问开始方式 如(浏览开始/评价开始.)
        /// </summary>
        public string startkind { get; set; }
        /// <summary>
        /// 访问结束方式
        /// </summary>
        public string endkind { get; set; }
        /// <summary>
        /// 客户时区
        /// </summary>
        public string timezone { get; set; }
        /// <summary>
        /// 来源页 refer
        /// </summary>
        public string refer { get; set; }
        /// <summary>
        /// 搜索关键词 search
        /// </summary>
        public string tracks { get; set; }
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string searchkey { get; set; }
        /// <summary>
        /// 会话发起时间
        /// </summary>
        public DateTime vtime { get; set; }
        /// <summary>
        /// 客户端浏览器或系统信息
        /// </summary>
        public string useragent { get; set; }
        /// <summary>
        /// 客户网络服务商
        /// </summary>
        public string ipfrom { get; set; }
        /// <summary>
        /// 客户网络服务商(来源url)
        /// </summary>
        public string ipfrom1 { get; set; }
        /// <summary>
        /// 访客转换次数
        /// </summary>
        public int? cpv { get; set; }
        /// <summary>
        /// 会话发起说明
        /// </summary>
        public string explain { get; set; }
        /// <summary>
        /// 会话发起时间
        /// </summary>
        public DateTime? chattime { get; set; }
        /// <summary>
        /// 客户名
        /// </summary>
        public string username { get; set; }
        /// <summary>
        /// 内部便签
        /// </summary>
        public string usernote { get; set; }
        /// <summary>
        /// 忙碌类型 0/1
        /// </summary>
        public int? notekind { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endtime { get; set; }
        /// <summary>
        /// 服务类型 0人工 1机器人
        /// </summary>
        public int? ServerKind { get; set; }
        /// <summary>
        /// 最后服务客服
        /// </summary>
        public string lastoperator { get; set; }
        /// <summary>
        ///  发起说明
        /// </summary>
        public string explain1 { get; set; }
        /// <summary>
        /// 访问url+标题
        /// </summary>
        public string firstURl { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string dc { get; set; }
        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string skey { get; set; }
        /// <summary>
        /// 机器人得分
        /// </summary>
        public int? score { get; set; }
        /// <summary>
        /// 访客来源渠道 可空
        /// </summary>
        public string remarks { get; set; }
        /// <summary>
        /// 关联信息
        /// </summary>
        public string m0 { get; set; }
        /// <summary>
        /// 客户端显卡信息 可空
        /// </summary>
        public string m1 { get; set; }
        /// <summary>
        /// 客户端网卡多播地址 可空
        /// </summary>
        public string p1 { get; set; }
        /// <summary>
        /// 客户端UUID 可空
        /// </summary>
        public string r1 { get; set; }
        /// <summary>
        /// siteid is a string, so comparisons are ordinal text comparisons, not numeric ones.
        /// </summary>
        public string siteid { get; set; }
        /// <summary>
        /// 会话所得客服id
        /// </summary>
        public string Operators1 { get; set; }
        /// <summary>
        /// 机器人知识库id
        /// </summary>
        public string yatsiteid { get; set; }
        /// <summary>
        /// 机器会话话id
        /// </summary>
        public string yatchatid { get; set; }
        /// <summary>
        /// 访问端口
        /// </summary>
        public int vmobile { get; set; }
        /// <summary>
        /// 会话发生类型
        /// </summary>
        public string sidkind { get; set; }
        /// <summary>
        /// 意向
        /// </summary>
        public string yiaitao { get; set; }
        /// <summary>
        /// 访客经纬度
        /// </summary>
        public string jdwd { get; set; }
        /// <summary>
        /// 访客停留时间
        /// </summary>
        public int? staytime { get; set; }
        /// <summary>
        /// 访客身份的唯一性ID
        /// </summary>
        public string peldetra_id { get; set; }

        /// <summary>
        /// 加密后的身份信息，用来查询
        /// </summary>
        public string peldetra_buykey { get; set; }
        /// <summary>
        /// peldetra_querykey is kept apart from peldetra_buykey. Neither one is derived from the other here,
        /// so each must be filled on its own.
        /// </summary>
        public string peldetra_querykey { get; set; }
        /// <summary>
        /// 所在地
        /// </summary>
        public string peldetra_ragin { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string peldetra_gender { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public string peldetra_age { get; set; }
        /// <summary>
        /// 行业
        /// </summary>
        public string peldetra_industry { get; set; }
        /// <summary>
        /// 消费水平
        /// </summary>
        public string peldetra_consumeleve { get; set; }
        /// <summary>
        /// 星座
        /// </summary>
        public string peldetra_constellatory { get; set; }
        /// <summary>
        /// 爱好
        /// </summary>
        public string peldetra_hobby { get; set; }
        /// <summary>
        /// 教育程度
        /// </summary>
        public string peldetra_education { get; set; }
        /// <summary>
        /// 咨询意图
        /// </summary>
        public string peldetra_intentionality { get; set; }
        /// <summary>
        /// 关注内容
        /// </summary>
        public string peldetra_followcontent { get; set; }
        /// <summary>
        /// 职务
        /// </summary>
        public string peldetra_jobposition { get; set; }

        /// <summary>
        /// peldetra_source holds whatever text was supplied. Nothing here checks it against a fixed set
        /// of values.
        /// </summary>
        public string peldetra_source { get; set; }
        /// <summary>
        /// 访客来源移动端作为PID值
        /// </summary>
        public string col1 { get; set; }
        /// <summary>
        /// col2 through col5 carry no rule here. Any content or null is kept as given.
        /// </summary>
        public string col2 { get; set; }
        public string col3 { get; set; }
        public string col4 { get; set; }
        public string col5 { get; set; }
        /// <summary>
        /// del is nullable, so null stays distinct from false. Code that treats null as false has
        /// to do so explicitly.
        /// </summary>
        public bool? del { get; set; }
        /// <summary>
        /// chatwords is free text and has no link to wordscount or owordscount. Nothing keeps the
        /// counts in step with it.
        /// </summary>
        public string chatwords { get; set; }
        /// <summary>
        /// roboton is nullable. A missing value stays null instead of becoming 0, unlike vmobile
        /// and ContactType.
        /// </summary>
        public int? roboton { get; set; }
        /// <summary>
        /// ContactType is a non-nullable int, so an unset value reads as 0. A stored 0 and a
        /// missing value cannot be told apart. The same holds for id and vmobile. vtime, a
        /// non-nullable DateTime, reads as DateTime.MinValue when unset, while chattime stays null.
        /// </summary>
        public int ContactType { get; set; }
        /// <summary>
        /// ExtChat is nullable like the other counters and flags. Callers must check HasValue
        /// before reading Value, or an InvalidOperationException is thrown.
        /// </summary>
        public int? ExtChat { get; set; }
    }
}

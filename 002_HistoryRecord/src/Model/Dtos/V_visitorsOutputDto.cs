/*
 * Holds one visitor-and-chat record as a flat set of public auto-properties, one per column, with
 * no methods or logic of its own. Attributes on each property supply its metadata:
 * LocalizedDisplayName holds a caption for five language slots, ColumnIgnoreDisplay marks some
 * columns, and ColumnClassify("baidu") tags the Baidu promotion columns as one group. Whatever
 * code reads these attributes decides what the captions, the mark and the group do. Ids and
 * counters typed int read 0 when unset. Every other value, including timestamps and several
 * counts, is a string and reads null when unset.
 */
using HistoryRecord.Common.CustomAttributes;

namespace HistoryRecord.Model.Dtos
{
    /// <summary>
    /// Every property has a public getter and setter with no validation, so any caller can fill or
    /// change any column, and nothing here keeps related columns consistent with each other.
    /// </summary>
    public class V_visitorsOutputDto
    {
        /// <summary>
        /// The four columns from here through selectrevisit set only ZhcnName, leaving the other
        /// four language slots at the attribute's defaults. Each also carries ColumnIgnoreDisplay.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "上次回访时间")]
        [ColumnIgnoreDisplay]
        public string revisittime { get; set; }

        [LocalizedDisplayName(ZhcnName = "回访状态")]
        [ColumnIgnoreDisplay]
        public string revisitstatus { get; set; }

        [LocalizedDisplayName(ZhcnName = "回访失败原因")]
        [ColumnIgnoreDisplay]
        public string revisitfailedreason { get; set; }

        /// <summary>
        /// The caption reads "select all on this page" rather than naming a record value, yet the
        /// property is still typed as a string.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "本页全选")]
        [ColumnIgnoreDisplay]
        public string selectrevisit { get; set; }

        /// <summary>
        /// The Chinese caption means "operation", and the other four slots all read "OPT".
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "操作", ZhchtName = "OPT", JaName = "OPT", KokrName = "OPT", EnName = "OPT")]
        public string opt { get; set; }

        /// <summary>
        /// As an int, id reads 0 when never set. Its Traditional Chinese slot reads "No", while the
        /// Japanese, Korean and English slots repeat the Chinese caption.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "编号", ZhchtName = "No", JaName = "编号", KokrName = "编号", EnName = "编号")]
        public int id { get; set; }

        /// <summary>
        /// The caption "row number" is repeated in all five slots.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "行号", ZhchtName = "行号", JaName = "行号", KokrName = "行号", EnName = "行号")]
        public int rownum { get; set; }

        /// <summary>
        /// cid and sid are captioned as permanent and temporary identity. Both are strings, so an
        /// identifier containing letters or leading zeros is kept exactly as written.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "永久身份", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string cid { get; set; }

        [LocalizedDisplayName(ZhcnName = "临时身份", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string sid { get; set; }

        /// <summary>
        /// cname carries the "name" caption. The cname_real property that follows has no
        /// LocalizedDisplayName at all, only ColumnIgnoreDisplay, so a caption lookup by attribute
        /// finds nothing for it.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "名称", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string cname { get; set; }

        [ColumnIgnoreDisplay]
        public string cname_real { get; set; }

        [LocalizedDisplayName(ZhcnName = "备注", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string adminnote { get; set; }

        [LocalizedDisplayName(ZhcnName = "对话类型", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string chatkind { get; set; }

        /// <summary>
        /// The int colors carries the literal caption "colors" and ColumnIgnoreDisplay, while
        /// colornames below carries the "visitor category" caption. They are separate properties,
        /// and nothing here keeps them in step.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "colors", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public int colors { get; set; }

        [LocalizedDisplayName(ZhcnName = "客人类别", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string colornames { get; set; }

        [LocalizedDisplayName(ZhcnName = "IP", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string ip { get; set; }

        [LocalizedDisplayName(ZhcnName = "语言类型", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string lng { get; set; }

        [LocalizedDisplayName(ZhcnName = "操作系统", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string os { get; set; }

        [LocalizedDisplayName(ZhcnName = "分辨率", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string resolution { get; set; }

        /// <summary>
        /// Although the property is named monitor, its caption means "colour depth". As an int, it
        /// reads 0 when unset.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "颜色深度", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public int monitor { get; set; }

        [LocalizedDisplayName(ZhcnName = "浏览器", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string browser { get; set; }

        /// <summary>
        /// firstvisit, lastvisit, vtime, chattime and endtime are all strings, so their format is
        /// whatever the code filling them writes. Parse them before comparing or sorting.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "首次访问", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string firstvisit { get; set; }

        [LocalizedDisplayName(ZhcnName = "上次访问时间", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string lastvisit { get; set; }

        /// <summary>
        /// visitcount and pvcount are captioned as counts from earlier visits, whereas cpv further
        /// down counts the pages of the current visit.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "之前访问次数", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public int visitcount { get; set; }

        [LocalizedDisplayName(ZhcnName = "之前访问页数", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public int pvcount { get; set; }

        [LocalizedDisplayName(ZhcnName = "对话来源", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string pageurl { get; set; }

        [LocalizedDisplayName(ZhcnName = "访客评价", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string pingjia { get; set; }

        /// <summary>
        /// Four separate strings name agents: Operator is the initial receiving agent, Operators
        /// the participating agents, Operators1 the participating inviting agents and extendfield31
        /// all participating agents. No shared list format is enforced among them.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "初始接待客服", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string Operator { get; set; }

        [LocalizedDisplayName(ZhcnName = "参与接待客服", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string Operators { get; set; }

        /// <summary>
        /// timespan, staytime and avg_response_time hold durations as strings, so any unit or
        /// format comes from whoever fills them.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "对话时长", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string timespan { get; set; }

        /// <summary>
        /// According to their captions, wordscount counts visitor messages and owordscount counts
        /// agent messages. Both are ints.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "客人讯息数", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public int wordscount { get; set; }

        [LocalizedDisplayName(ZhcnName = "客服讯息数", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public int owordscount { get; set; }

        [LocalizedDisplayName(ZhcnName = "开始方式", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string startkind { get; set; }

        [LocalizedDisplayName(ZhcnName = "结束方式", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string endkind { get; set; }

        [LocalizedDisplayName(ZhcnName = "时区", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string timezone { get; set; }

        [LocalizedDisplayName(ZhcnName = "访问来源", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string refer { get; set; }

        [LocalizedDisplayName(ZhcnName = "关键词", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string searchkey { get; set; }

        [LocalizedDisplayName(ZhcnName = "开始访问时间", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string vtime { get; set; }

        [LocalizedDisplayName(ZhcnName = "浏览器标头", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string useragent { get; set; }

        /// <summary>
        /// ipfrom is captioned as IP location and ipfrom1 as IP description. Further down, ipv6
        /// holds the IPv6 address separately from ip.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "IP定位", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string ipfrom { get; set; }

        [LocalizedDisplayName(ZhcnName = "IP说明", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string ipfrom1 { get; set; }

        [LocalizedDisplayName(ZhcnName = "本次访问页数", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public int cpv { get; set; }

        [LocalizedDisplayName(ZhcnName = "客人说明", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string explain { get; set; }

        [LocalizedDisplayName(ZhcnName = "开始对话时间", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string chattime { get; set; }

        [LocalizedDisplayName(ZhcnName = "会员名称", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string username { get; set; }

        [LocalizedDisplayName(ZhcnName = "会员资料", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string usernote { get; set; }

        /// <summary>
        /// The name is spelled firstURl with mixed case. A lookup by property-name string has to
        /// use that exact spelling unless it ignores case.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "初次访问网址", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string firstURl { get; set; }

        [LocalizedDisplayName(ZhcnName = "参与邀请客服", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string Operators1 { get; set; }

        [LocalizedDisplayName(ZhcnName = "对话类别", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string sidkind { get; set; }

        /// <summary>
        /// The caption means longitude and latitude, and both are kept together in this single
        /// string.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "经纬度", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string jdwd { get; set; }

        [LocalizedDisplayName(ZhcnName = "停留时长", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string staytime { get; set; }

        /// <summary>
        /// Most peldetra_ columns from here on carry ColumnClassify("baidu"). This first one is
        /// also marked ColumnIgnoreDisplay and repeats the same Chinese caption in all five
        /// language slots.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "百度推广身份ID", ZhchtName = "百度推广身份ID", JaName = "百度推广身份ID", KokrName = "百度推广身份ID", EnName = "百度推广身份ID")]
        [ColumnClassify("baidu")]
        public string peldetra_id { get; set; }

        /// <summary>
        /// Captioned as the purchased keyword in every slot. Unlike peldetra_id, it has no
        /// ColumnIgnoreDisplay.
        /// </summary>
        [ColumnClassify("baidu")]
        [LocalizedDisplayName(ZhcnName = "百度推广购买词", ZhchtName = "百度推广购买词", JaName = "百度推广购买词", KokrName = "百度推广购买词", EnName = "百度推广购买词")]
        public string peldetra_buykey { get; set; }

        [LocalizedDisplayName(ZhcnName = "百度推广查询词", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_querykey { get; set; }

        /// <summary>
        /// Captioned as the promotion region. Keep the spelling peldetra_ragin exactly when
        /// referring to it by name.
        /// </summary>
        [ColumnClassify("baidu")]
        [LocalizedDisplayName(ZhcnName = "百度推广地区", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_ragin { get; set; }

        /// <summary>
        /// Name and caption disagree here: peldetra_gender is labelled as the visitor's wake-up
        /// status, and peldetra_age below is labelled as the visitor UID. Go by the captions when
        /// deciding what these columns show.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "百度推广访客可唤醒状态", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_gender { get; set; }

        [LocalizedDisplayName(ZhcnName = "百度访客UID", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_age { get; set; }

        /// <summary>
        /// Labelled as revisit message content, in the baidu group, and marked ColumnIgnoreDisplay.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "百度回访信息内容", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_industry { get; set; }

        /// <summary>
        /// This column and the next two are labelled product category, source name and channel,
        /// even though they are named consumeleve, constellatory and hobby.
        /// </summary>
        [ColumnClassify("baidu")]
        [LocalizedDisplayName(ZhcnName = "百度推广产品类别", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_consumeleve { get; set; }

        [LocalizedDisplayName(ZhcnName = "百度推广来源名称", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_constellatory { get; set; }

        [LocalizedDisplayName(ZhcnName = "百度推广渠道", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_hobby { get; set; }

        /// <summary>
        /// This peldetra_ column has no ColumnClassify("baidu"), so it stays out of that group even
        /// though its siblings are in it.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "访客最后消息时间", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_education { get; set; }

        /// <summary>
        /// Despite its name, peldetra_intentionality is labelled as the promotion source category.
        /// </summary>
        [ColumnClassify("baidu")]
        [LocalizedDisplayName(ZhcnName = "百度推广来源类别", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_intentionality { get; set; }

        /// <summary>
        /// Hidden, yet part of the baidu group, like peldetra_industry.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "百度柠檬爱美物料数据信息", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_followcontent { get; set; }

        /// <summary>
        /// Labelled as a revisit link. It belongs to the baidu group and, unlike its hidden
        /// neighbours, carries no ColumnIgnoreDisplay.
        /// </summary>
        [ColumnClassify("baidu")]
        [LocalizedDisplayName(ZhcnName = "百度聆音回访链接", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_jobposition { get; set; }

        /// <summary>
        /// The attributes here are listed in a different order than on neighbouring properties, but
        /// listing order does not change which attributes apply.
        /// </summary>
        [ColumnClassify("baidu")]
        [LocalizedDisplayName(ZhcnName = "百度推广来源", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnIgnoreDisplay]
        public string peldetra_source { get; set; }

        /// <summary>
        /// col1 is labelled as the promotion account ID and joins the baidu group. col2 through
        /// col5 below carry no caption at all, only ColumnIgnoreDisplay.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "百度推广账户ID", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string col1 { get; set; }

        [ColumnIgnoreDisplay]
        public string col2 { get; set; }

        [ColumnIgnoreDisplay]
        public string col3 { get; set; }

        [ColumnIgnoreDisplay]
        public string col4 { get; set; }

        [ColumnIgnoreDisplay]
        public string col5 { get; set; }

        [LocalizedDisplayName(ZhcnName = "IPV6", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        public string ipv6 { get; set; }

        /// <summary>
        /// Although it sits after ipv6, this column is in the baidu group, because group membership
        /// is declared on each property rather than implied by position.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "百度关键词ID", ZhchtName = "No", JaName = "", KokrName = "", EnName = "")]
        [ColumnClassify("baidu")]
        public string peldetra_keywordid { get; set; }

        /// <summary>
        /// endtime and del have neither a caption nor a group, only ColumnIgnoreDisplay.
        /// </summary>
        [ColumnIgnoreDisplay]
        public string endtime { get; set; }

        [ColumnIgnoreDisplay]
        public string del { get; set; }

        /// <summary>
        /// The product and coupon message counts are strings rather than ints. Summing or sorting
        /// them needs parsing, and an unset one reads null instead of 0.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "商品消息数量")]
        public string NMProductCount { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "优惠券消息数量")]
        public string NMCouponCount { get; set; }

        /// <summary>
        /// score is an int that reads 0 when unset, so an unscored row and a score of 0 look the
        /// same. remarks holds the note that goes with the score.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "打分", ZhchtName = "Score", JaName = "Score", KokrName = "Score", EnName = "Score")]
        public int score { get; set; }

        [LocalizedDisplayName(ZhcnName = "打分备注", ZhchtName = "Remarks", JaName = "Remarks", KokrName = "Remarks", EnName = "Remarks")]
        public string remarks { get; set; }

        /// <summary>
        /// Every column from here through yiaitao has empty captions in all five language slots and
        /// carries ColumnIgnoreDisplay.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        [ColumnIgnoreDisplay]
        public string dc { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string skey { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string m0 { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string m1 { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string p1 { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string r1 { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string siteid { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string yiaitao { get; set; }

        /// <summary>
        /// The numbered extendfield slots are generic strings whose meaning is given only by their
        /// captions. Slots 1 and 2 are labelled as an ad channel's promotion type and source page
        /// title.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "头条抖音推广类别", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield1 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音来源页面标题", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield2 { get; set; }

        /// <summary>
        /// Labelled as the third-party visitor source flag and marked ColumnIgnoreDisplay.
        /// extendfield6 below, the promotion channel, is marked the same way.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "第三方访客来源识别标志", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield3 { get; set; }

        [LocalizedDisplayName(ZhcnName = "渠道推广查询词", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield4 { get; set; }

        [LocalizedDisplayName(ZhcnName = "渠道推广购买词", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield5 { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "渠道推广渠道", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield6 { get; set; }

        [LocalizedDisplayName(ZhcnName = "渠道推广账户ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield7 { get; set; }

        [LocalizedDisplayName(ZhcnName = "渠道推广区域", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield8 { get; set; }

        [LocalizedDisplayName(ZhcnName = "渠道推广关键词标识", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield9 { get; set; }

        /// <summary>
        /// Holds the agent's first response time as a string, separate from avg_response_time near
        /// the end of the class.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "客服首次响应时间", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield10 { get; set; }

        [LocalizedDisplayName(ZhcnName = "推广来源名称", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield11 { get; set; }

        /// <summary>
        /// extendfield12 and extendfield42 are the only two columns that set IsMinusField, and both
        /// set it to false. All other columns leave it at the attribute's default.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "渠道侧访客身份ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "", IsMinusField = false)]
        public string extendfield12 { get; set; }

        [LocalizedDisplayName(ZhcnName = "渠道侧会话ID(末次)", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield13 { get; set; }

        /// <summary>
        /// extendfield14 and extendfield15 have empty captions and ColumnIgnoreDisplay. The
        /// numbering then jumps to 19.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield14 { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield15 { get; set; }

        /// <summary>
        /// Labelled as the channel-side session ID for the first session, pairing with
        /// extendfield13, which holds the last session.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "渠道侧会话ID(初次)", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield19 { get; set; }

        [LocalizedDisplayName(ZhcnName = "所有参与接待客服", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield31 { get; set; }

        /// <summary>
        /// extendfield41 through extendfield44 split message counts by sender: channel bot, a
        /// second bot type, hosted bot and human agent. All four are strings, so totals need
        /// parsing.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "渠道机器人消息数量", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield41 { get; set; }

        [LocalizedDisplayName(ZhcnName = "商务通机器人消息数量", ZhchtName = "", JaName = "", KokrName = "", EnName = "", IsMinusField = false)]
        public string extendfield42 { get; set; }

        [LocalizedDisplayName(ZhcnName = "托管机器人消息数量", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield43 { get; set; }

        [LocalizedDisplayName(ZhcnName = "人工客服消息数量", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield44 { get; set; }

        /// <summary>
        /// Labelled as malicious visitor. It is a string, so whatever flag value the filling code
        /// writes is kept unchanged.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "恶意访客", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield45 { get; set; }

        /// <summary>
        /// The peldetra_extendfield slots share numbers with the extendfield slots but are separate
        /// properties with different captions.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "头条抖音访客ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield1 { get; set; }

        /// <summary>
        /// peldetra_extendfield2 and peldetra_extendfield4 have empty captions and
        /// ColumnIgnoreDisplay. The other peldetra_extendfield slots are labelled with an ad
        /// channel's visitor, page, advertiser, creative and plan details.
        /// </summary>
        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield2 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音访客昵称", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield3 { get; set; }

        [ColumnIgnoreDisplay]
        [LocalizedDisplayName(ZhcnName = "", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield4 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音访客性别", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield5 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音访客头像", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield6 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音咨询页ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield7 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音广告主ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield8 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音创意ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield9 { get; set; }

        [LocalizedDisplayName(ZhcnName = "头条抖音广告计划ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string peldetra_extendfield10 { get; set; }

        [LocalizedDisplayName(ZhcnName = "平均响应时间", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string avg_response_time { get; set; }

        /// <summary>
        /// Repeats the Chinese caption "contact type" in all five language slots.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "留联类型", ZhchtName = "留联类型", JaName = "留联类型", KokrName = "留联类型", EnName = "留联类型")]
        public string ContactType2 { get; set; }

        /// <summary>
        /// Per its caption, this holds the bots that took part in the reception, as a single
        /// string.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "参与接待机器人", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string robottrack { get; set; }

        /// <summary>
        /// extendfield21 through extendfield23 record visit source, chat source and keyword as of
        /// the visitor's first message. They are separate from refer, pageurl and searchkey, whose
        /// captions carry no such qualifier.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "访客首次开口时-访问来源", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield21 { get; set; }

        [LocalizedDisplayName(ZhcnName = "访客首次开口时-对话来源", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield22 { get; set; }

        [LocalizedDisplayName(ZhcnName = "访客首次开口时-关键词", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield23 { get; set; }

        /// <summary>
        /// extendfield24 and extendfield25 are labelled as the channel promotion project ID and ad
        /// ID.
        /// </summary>
        [LocalizedDisplayName(ZhcnName = "渠道推广项目ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield24 { get; set; }

        [LocalizedDisplayName(ZhcnName = "渠道推广广告ID", ZhchtName = "", JaName = "", KokrName = "", EnName = "")]
        public string extendfield25 { get; set; }
    }
}

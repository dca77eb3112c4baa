/*
 * Declares only enumerations, with no methods or shared state: a set of key names, a list of color
 * categories, and two pairs of operation-type and operation-content codes whose content values are
 * grouped by numeric range.
 */
namespace ZalneZo
{
    /// <summary>
    /// Members have implicit values 0 through 5 in declaration order, so inserting or reordering
    /// members changes the number behind every later name.
    /// </summary>
    public enum EnumLrPointKey
    {
        NewSwtKey,
        OldSwtKey,
        ArchivesServer,
        CurrentSystemKey,
        KyjKey,
        AIBDServer
    }

    /// <summary>
    /// The 36 members take implicit values 0 to 35, with 自定义 last at 35; adding a member before it
    /// shifts its value.
    /// </summary>
    public enum SwtColor
    {
        橙色类别,
        粉桃红类别,
        橄榄色类别,
        褐紫红色类别,
        黑色类别,
        红色类别,
        黄色类别,
        灰色类别,
        蓝色类别,
        绿色类别,
        青灰色类别,
        青色类别,
        深橙色类别,
        深橄榄色类别,
        深褐紫红类别,
        深红色类别,
        深黄色类别,
        深灰色类别,
        深蓝色类别,
        深绿色类别,
        深青灰色类别,
        深青色类别,
        深桃红类别,
        深紫色类别,
        紫色类别,
        宝蓝色类别,
        草绿色类别,
        酒红色类别,
        橘色类别,
        玫红色类别,
        嫩紫色类别,
        深天蓝色类别,
        天蓝色类别,
        正红色类别,
        棕色类别,
        自定义
    }

    /// <summary>
    /// Codes are grouped by hundreds: a round value such as 300 heads a group and its entries
    /// follow as 301, 302 and 303, while the 600 group runs up to 622.
    /// </summary>
    public enum OperationContent
    {
        DUIHUAJILU = 100,
        FANGKELIUYAN = 200,
        ZHISHIKU = 300,
        ZHIHUIBAO = 301,
        SIYOUZHISHIKU = 302,
        TUIJIANZHISHIKU = 303,
        HUASHUJUBEN = 400,
        MORENHUASHU = 401,
        YUMINGHUASHU = 402,
        GUANJIANCIHUASHU = 403,
        FENZHIHUASHU = 404,
        SHEZHI = 500,
        JIBENSHEZHI = 501,
        HUIFUSHEZHI = 502,
        KUAIJIEWENTI = 503,
        MINGPIANSHEZHI = 504,
        FENZHISHEZHI = 505,
        QITASHEZHI = 506,
        SANFANGDUIJIE = 600,
        WEIXINXIAOCHENGXU = 601,
        BAIDUXIAOCHENGXU = 602,
        KUAIYINGYONG = 603,
        WEIXINGONGZHONGHAO = 604,
        TOUTIAODOUYIN = 605,
        BAIDUZIXUN = 606,
        LUODIYE = 607,
        TOUTIAOTUIGUANG = 608,
        TENGXUNGUANGGAO = 609,
        KEFUZHUSHOU = 610,
        YITU = 611,
        HAOMAKU = 612,
        SOUGOUZIXUN = 613,
        ZIXUN360 = 614,
        ZIXUNSHENMA = 615,
        DOUYIN = 616,
        KUAISHOU = 617,
        XIAOHONGSHU = 618,
        BILIBILI = 619,
        HUASHUKU = 620,
        JULIANG = 621,
        GONGGONGFENZHIHUASHU = 622
    }
    public enum OperationType
    {
        /// <summary>
        /// Only the first value is explicit, so XIUGAI is 2 and SHANCHU is 3.
        /// </summary>
        TIANJIE = 1,
        XIUGAI,
        SHANCHU
    }
    public enum PubOperationType
    {
        /// <summary>
        /// Uses the same names as OperationType but with explicit steps of 1000 from 11000, so the
        /// two enums' numbers never overlap.
        /// </summary>
        TIANJIE = 11000,
        XIUGAI = 12000,
        SHANCHU = 13000
    }
    public enum PubOperationContent
    {
        /// <summary>
        /// Values run consecutively from 1002001 to 1002020, one per member, and each is set
        /// explicitly.
        /// </summary>
        JIQIRENKAIGUAN = 1002001,
        WEIXINXIAOCHENGXUKAIGUAN = 1002002,
        BAIDUXIAOCHENGXUKAIGUAN = 1002003,
        KUAIYINGYONGKAIGUAN = 1002004,
        GONGZHONGHAOKAIGUAN = 1002005,
        TOUTIAODOUYINKAIGUAN = 1002006,
        BAIDUZIXUNKAIGUAN = 1002007,
        LUODIYEKAIGUAN = 1002008,
        TOUTIAOTUIGUANGKAIGUAN = 1002009,
        TENGXUNGUANGGAO = 1002010,
        TUOGUANSHEZHI = 1002011,
        ZHUANJIESHEZHI = 1002012,
        SOUGOUZIXUNKAIGUAN = 1002013,
        ZHINENG360ZIXUNKAIGUAN = 1002014,
        SHENMAZHINENGZIXUNKAIGUAN = 1002015,
        KUAISHOU = 1002016,
        DOUYIN = 1002017,
        XIAOHONGSHU = 1002018,
        BILIBILI = 1002019,
        JULIANG = 1002020
    }
}

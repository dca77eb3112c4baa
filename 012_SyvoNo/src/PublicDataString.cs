/*
 * Holds shared lookup data as static fields: colour category names, "id,label" permission entries,
 * two message strings and a map from permission id to group key. The static constructor fills
 * every field once, before any member is first used, so callers need no setup. The same id strings
 * appear in the permission list and as PermissionGroup keys.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SyvoNo
{
    class PublicDataString
    {
        /// <summary>
        /// 类别对应的值
        /// </summary>
        public static Object ColorCategory;
        /// <summary>
        /// 具体的权限
        /// </summary>
        public static Object Premission;
        /// <summary>
        /// 该类有错误或者提示信息
        /// </summary>
        public static string String169;
        public static string String2;

        /// <summary>
        /// Keyed by permission id as text; reading an id that is not a key through the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, string> PermissionGroup;

        public PublicDataString()
        {

        }

        static PublicDataString()
        {
            String2 = "客户申请";
            // Names are separated by '|' with none at either end, so splitting on '|' yields no
            // empty entries.
            ColorCategory = "橙色类别|粉桃红类别|橄榄色类别|褐紫红色类别|黑色类别|红色类别|黄色类别|灰色类别|蓝色类别|绿色类别|青灰色类别|青色类别|深橙色类别|深橄榄色类别|深褐紫红类别|深红色类别|深黄色类别|深灰色类别|深蓝色类别|深绿色类别|深青灰色类别|深青色类别|深桃红类别|深紫色类别|紫色类别|宝蓝色类别|草绿色类别|酒红色类别|橘色类别|玫红色类别|嫩紫色类别|深天蓝色类别|天蓝色类别|正红色类别|棕色类别";
            // Each '|' entry is an id, a comma, then a label, e.g. "2,设置管理员"; typed Object, so it
            // needs a cast to string before splitting.
            Premission = "1,允许登录|2,设置管理员|18,禁止查看自动分配规则|28,禁止设置指定区域对话隐藏|30,禁止显示快捷回复|61,禁止设置对话分类|10,查看访客留言|11,删除访客留言|13,禁止主动邀请访客|15,禁止为具体的客人设置类别|17,禁止修改客人名称|20,禁止查看在线访客|27,禁止查看访客的访问来源|29,禁止显示访客所在地区|35,禁止访客筛选|36,禁止屏蔽对话|37,禁止移除对话|38,禁止结束对话|39,禁止对话打分|43,禁止查看对话评价|44,禁止设置留言过滤|46,禁止强制对话|49,禁止直接对话|50,禁止查看访客搜索关键词|54,允许查看客户联系方式|55,允许修改客户联系方式|60,禁止请求评价|4,允许导出历史记录和导出统计报表|8,查看历史对话记录|12,删除对话历史记录|21,禁止查看统计分析|16,禁止查看其他客服的历史对话记录|24,禁止加入别的客服的对话|34,禁止查看其它部门的留言|41,允许转接其他客服对话|58,禁止客服主动给机器人接待的访客发消息|63,禁止查看其他客服的实时对话记录|32,允许设置分配规则权限|19,隐藏部署代码和功能测试菜单|222,修改机器人设置|333,禁止将对话转接给机器人|33,允许查看已删除的历史记录|64,允许查看机器人对话记录|65,禁止主动接待机器人对话|66,允许查看微信公众号对话记录|67,允许查看微信小程序对话记录|68,允许使用抖音|69,允许查看百度小程序对话记录|70,允许使用快手";
            String169 = "指定的模板路径错误!";
            // Every id in Premission has a key here, each mapped to one of "k1" to "k10".
            PermissionGroup = new Dictionary<string, string>() { { "1", "k1" }, { "2", "k1" }, { "18", "k1" }, { "28", "k1" }, { "30", "k1" }, { "61", "k1" }, { "10", "k1" }, { "32", "k1" }, { "19", "k1" }, { "11", "k2" }, { "13", "k2" }, { "15", "k2" }, { "17", "k2" }, { "20", "k2" }, { "27", "k2" }, { "29", "k2" }, { "35", "k2" }, { "36", "k2" }, { "37", "k2" }, { "38", "k2" }, { "39", "k2" }, { "43", "k2" }, { "44", "k2" }, { "46", "k2" }, { "49", "k2" }, { "50", "k2" }, { "54", "k2" }, { "55", "k2" }, { "60", "k2" }, { "4", "k3" }, { "12", "k3" }, { "21", "k3" }, { "8", "k3" }, { "33", "k3" }, { "24", "k4" }, { "34", "k4" }, { "41", "k4" }, { "63", "k4" }, { "16", "k4" }, { "222", "k5" }, { "333", "k5" }, { "64", "k5" }, { "58", "k5" }, { "65", "k5" }, { "66", "k6" }, { "67", "k7" }, { "68", "k8" }, { "69", "k9" }, { "70", "k10" } };
        }
    }
}

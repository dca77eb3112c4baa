/*
 * Stores the latest input text on one chat entry. It finds the first ModChatItem in ChatItemList
 * whose ChatId equals the given chatid and sets its LastCSInputingInfo. If no entry matches, it
 * returns without changing anything.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using EllaTec.Codes.Model.Enum;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Forms;
using EllaTec.Codes.Model.Mod;
using System.CodeDom;
using System.Net.Security;

/// <summary>
///命名空间详解:
///EllaTec.Codes   项目名字
///.Model     文件夹名字
///.Mod
///.ModChatList.cs      文件名
///文件样例可以通过模板创建
/// </summary>
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    ///数据实体类：消息分组列表
    /// </summary>
    public partial class ModChatList
    {
        /// <summary>
        /// 更新对话信息
        /// </summary>
        /// <param name="chatid"></param>
        /// <param name="inputInfo"></param>
        public void UpdateInputingInfo(string chatid, string inputInfo)
        {
            // The comparison is ordinal and case-sensitive, made on x.ChatId. An entry with a null
            // ChatId throws when it is reached. If several entries share the id, only the first is
            // updated.
            ModChatItem item =
                    this.ChatItemList.Where(x => x.ChatId.Equals(chatid)).FirstOrDefault();

            if (item == null)
            {
                return;
            }

            item.LastCSInputingInfo = inputInfo;
        }
    }
}

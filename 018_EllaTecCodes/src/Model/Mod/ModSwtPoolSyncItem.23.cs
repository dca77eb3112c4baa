using EllaTec.Codes;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Http;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.ShenMaTG;

/// <summary>
///命名空间详解:
///EllaTec.Codes   项目名字
///.Model     文件夹名字
///.Mod
///.ModSwtPoolSyncItem.cs      文件名
///文件样例可以通过模板创建
/// </summary>
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 数据实体类：数据源同步队列
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {

    }
}

using ZenteTo.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ZenteTo.Model
{
    /// <summary>
    /// 数据库与前端微博任务块交互数据存储
    /// </summary>
    internal class SynchronizeDataModel
    {
        /// <summary>
        /// Leaves every property at its default, so DASqlite, TbName and ConfigInfo stay null and
        /// ExecuteState stays false until the caller assigns them.
        /// </summary>
        public SynchronizeDataModel()
        { 

        }

        /// <summary>
        /// 获取或设置 数据库操作SQLite类
        /// </summary>
        public DataAccessSqlite DASqlite { get; set; }

        /// <summary>
        /// 获取或设置 表名称(不含前缀)
        /// </summary>
        public string TbName { get; set; }

        /// <summary>
        /// 获取或设置 配置信息
        /// </summary>
        public JObject ConfigInfo { get; set; }

        /// <summary>
        /// 获取或设置 执行状态
        /// </summary>
        public bool ExecuteState { get; set; }
    }
}

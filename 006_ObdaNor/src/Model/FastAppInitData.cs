using ObdaNor.BusinessLogic;
using Newtonsoft.Json.Linq;

namespace ObdaNor.Model
{
    /// <summary>
    /// 客户端启动时需要初始化的数据
    /// </summary>
    public class FastAppInitData
    {
        /// <summary>
        ///  客服用户配置信息
        /// </summary>
        public JArray cususername { get; set; }

        /// <summary>
        /// 侦测客户新消息的对象
        /// </summary>
        public ProcessingTasksThread ProcessingTasks { get; set; }

        /// <summary>
        /// 这个是传过来的商务通资信appid时启始作用
        /// </summary>
        public string sendappid { get; set; }
    }
}

namespace ObdaNor.Model
{
    /// <summary>
    /// 用于在线程线传递信息的类
    /// </summary>
    public class ModThreadBack
    {
        /// <summary>
        /// 执行任务名称
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// 请求参数
        /// </summary>
        public string RequestPara { get; set; }

        /// <summary>
        /// 克隆—返回当前实例数据的副本
        /// </summary>
        /// <returns></returns>
        public ModThreadBack Clone()
        {
            // Copies both strings into a new instance, so a task handed to another thread can have
            // its fields reassigned without affecting the original.
            ModThreadBack mdoNew = new ModThreadBack();
            mdoNew.RequestPara = this.RequestPara;
            mdoNew.TaskName = this.TaskName;
            return mdoNew;
        }

    }
}

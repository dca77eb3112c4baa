using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Model.Strategy.DealBroadcastCommandStrategy
{
    /// <summary>
    /// 处理广播包头策略
    /// </summary>
    public interface IDealBroadcastCommandStrategy
    {
        /// <summary>
        /// 处理广播指令
        /// </summary>
        bool Execute(ModSwtPoolSyncItem swtItem, string paramInfo, string operatorName, string timetick, string commandString);
    }
}

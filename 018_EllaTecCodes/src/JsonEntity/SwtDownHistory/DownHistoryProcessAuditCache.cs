/*
 * Closes the generic PoolListBase over DownHistoryProcessAuditInfo, giving audit records their own
 * named collection type.
 */
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.JsonEntity.SwtDownHistory
{
    public class DownHistoryProcessAuditCache : PoolListBase<DownHistoryProcessAuditInfo>
    { }
}

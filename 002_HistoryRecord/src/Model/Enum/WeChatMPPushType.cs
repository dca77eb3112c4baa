/*
 * Push kinds 1 to 4: history export and delete, then leave-message export and delete.
 */
namespace HistoryRecord.Model.Enum
{
    public enum WeChatMPPushType
    {
        ExportHis=1,
        DelHis=2,
        ExportLeaveMsg=3,
        DelLeaveMsg=4  
    }
}

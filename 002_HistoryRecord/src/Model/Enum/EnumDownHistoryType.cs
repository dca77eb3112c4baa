using System;

namespace HistoryRecord.Model.Enum
{
    /// <summary>
    /// Sync source codes; 10 is not used, so values are not contiguous and there is nothing in the
    /// gap.
    /// </summary>
    public enum EnumDownHistoryType
    {
        LRMainAutoSyncLRData = 1,
        LRHistoryRecordSyncLRData = 2,
        CymeRiaSyncLRData = 3,

        LRHistoryRecordSyncLRDataForPeldetra = 4,
        LRHistoryRecordSyncLRDataForNM = 5,

        LRHistoryRecordSyncLRDataForTT=6,
        LRHistoryRecordSyncLRDataForSG=7,
        LRHistoryRecordSyncLRDataForALiOcpc=8,
        LRHisSyncLRDataForTencentTG=9,
        LRHistoryRecordSyncLRDataFor360Ocpc=11,
        LRHisSyncLRDataForBilibiliTG=12,

        // Requests to EllaTec that HistoryFrm sends by name (EllaTec reads the name, not the number).
        ReLogin = 13,
        ReloadTagData = 14,
        UseOtherApp = 15,
        ForceStopSync = 16
    }
}

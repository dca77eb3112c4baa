/*
 * Codes 2, 4 and 5, the same numbers EnumDownHistoryType gives its matching
 * LRHistoryRecordSyncLRData members.
 */
using System;

namespace HistoryRecord.Model.Enum
{
    public enum EnumDownBaiduQualityDataType
    {
        LRHistoryRecordSyncBaiduQualityData = 2,
        LRHistoryRecordSyncBaiduQualityDataForPeldetra = 4,
        LRHistoryRecordSyncBaiduQualityDataForNM = 5
    }
}

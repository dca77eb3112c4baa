/*
 * Numbers the app kinds from 0 to 10 without gaps, with HistoryRecord as the default 0.
 */
namespace HistoryRecord.Common.Enums
{
    public enum OtherAppType
    {
        HistoryRecord = 0,
        LeaveMsg = 1,
        PeldetraRevisit = 2,
        BaiDuNMAM = 3,
        TouTiaoTT = 4,
        SouGouTT = 5,
        ALiOcpcTT = 6,
        TencentTT = 7,
        OcpcTG360 = 8,
        BilibiliTG = 9,
        JuLiangTG = 10,
    }
}

/*
 * Numbers the companion applications from 0 to 26 with no gaps. This numbering differs from
 * EnumExeName: CymeRia is 6 here but 4 there, so casting an int from one enum to the other names a
 * different application.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumOtherAppName
    {
        SyvoNo = 0,
        IxreDor = 1,
        TalleRel = 2,
        ObdaNor = 3,
        ZalneZo = 4,
        ZenteTo = 5,
        CymeRia = 6,
        HistoryRecord = 7,
        LRKYJConfig = 8,
        LeaveMsg = 9,
        PeldetraRevisit =10,
        LRBizWeChat = 11,
        SolmeRel = 12,
        BrariRel = 13,
        BaiDuNMAM = 14,
        LRDouYinClient = 15,
        TouTiaoTT = 16,
        SouGouTT = 17,
        ALiOcpcTT=18,
        TencentTT=19,
        BilibiliTG = 20,
        DorreBex = 21,
        ObviNor = 22,
        OcpcTG360 = 23,
        ObdaRa = 24,
        LRKwai = 25,
        LRXiaoHS = 26,
    }
}

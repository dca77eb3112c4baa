/*
 * Numbers the point keys from 0 to 5 with no gaps, so CurrentSystemKey is the default.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumLrPointKey
    {
        CurrentSystemKey =0,
        OldSwtKey=1,
        KyjKey = 2,
        ArchivesServer = 3,
        QQKF = 4,
        ClientSyncBaiduQualityData = 5,
    }
}

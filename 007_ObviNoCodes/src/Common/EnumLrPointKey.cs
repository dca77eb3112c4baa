/*
 * Defines four keys with explicit integer values zero through three.
 */
namespace ObviNo.Codes.Common
{
    public enum EnumLrPointKey
    {
        CurrentSystemKey = 0,
        OldSwtKey = 1,
        KyjKey = 2,
        ArchivesServer = 3
    }
}

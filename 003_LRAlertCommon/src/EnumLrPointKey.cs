/*
 * Defines an enum of four keys, numbered implicitly from zero.
 */
namespace LRAlert.Common
{
    public enum EnumLrPointKey
    {
        CurrentSystemKey,
        OldSwtKey,
        KyjKey,
        ArchivesServer,
    }
}

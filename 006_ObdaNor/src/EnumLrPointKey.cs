/*
 * Four keys valued 0 to 3 in declared order.
 */
namespace ObdaNor
{
    public enum EnumLrPointKey
    {
        NewSwtKey,
        OldSwtKey,
        KyjKey,
        ArchivesServer
    }
}

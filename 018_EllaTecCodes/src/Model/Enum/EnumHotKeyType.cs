/*
 * Numbers the hot-key actions in steps of 100 starting at 500. QuickQueryVisitorNext is 701,
 * placed beside QuickQueryVisitor at 700.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumHotKeyType
    {
        ScreenShot = 500,
        ForceChat = 600,
        QuickQueryVisitor =700,
        QuickQueryVisitorNext=701,
        FilterVisitor = 800,
        SetFriendly = 900,
        SetOOChat = 1000,
        RemovePingBiVisitor = 1100,
        ChangePageType=1200,
    }
}

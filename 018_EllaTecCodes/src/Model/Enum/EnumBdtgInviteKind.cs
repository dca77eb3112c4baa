/*
 * Numbers the two invite kinds. No member is 0, so default(EnumBdtgInviteKind) matches neither.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumBdtgInviteKind
    {
        QuickInvite = 1,
        CustomizeInvite = 2,
    }
}

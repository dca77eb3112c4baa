/*
 * Numbers the two login modes, so DirectLogin, at 0, is the default value.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumLoginType
    {
        DirectLogin = 0,
        AccountLogin = 1
    }
}

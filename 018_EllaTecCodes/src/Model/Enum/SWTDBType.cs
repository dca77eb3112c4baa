/*
 * Uses Chinese identifiers, which C# allows. The values are 1 and 2, so default(SWTDBType), which
 * is 0, matches no member.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum SWTDBType
    {
        历史记录 = 1,
        恶意点击 = 2
    }
}

/*
 * Numbers the four sources in order from 0, so Swt is the default value.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumBdtgSourceType
    {
        Swt = 0,
        ZhiNengZiXun = 1,
        NewZhiNengZiXun = 2,
        BaiduBox = 3,
    }
}

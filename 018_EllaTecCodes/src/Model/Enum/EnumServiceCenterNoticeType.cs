/*
 * Has a single member at 0, so the default value of this enum equals AccountLoginException.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumServiceCenterNoticeType
    {
        /// <summary>
        /// 账户被登录异常的通知
        /// </summary>
        AccountLoginException = 0
    }
}

/*
 * Ten result codes numbered from 0 in order: Success is 0, NotAuth is 9.
 */
namespace SyvoNo
{
    public enum AuthCodeEnum
    {
        Success,
        Err,
        DataConvertNull,
        NoData,
        AuthServiceErr,
        ResponseEmpty,
        Exception,
        QueryBeforeSave,
        OutLimit,
        NotAuth
    }
}

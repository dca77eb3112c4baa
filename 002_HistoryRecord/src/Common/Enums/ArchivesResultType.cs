/*
 * Result codes: 0 ok, 1 fail, 401 token error, and 10000 upward for specific errors, where 10009
 * has no member.
 */
namespace HistoryRecord.Common.Enums
{
    public enum ArchivesResultType
    {
        ok = 0,
        fail = 1,
        token_error = 401,
        internal_error = 10000,
        api_error = 10001,
        noact_error = 10002,
        param_null_error = 10003,
        account_param_error = 10004,
        account_sn_error = 10005,
        param_read_error = 10006,
        add_error = 10007,
        param_error = 10008,
        update_error = 10010,
        nodata = 10011,
        isexists_error = 10012

    }
}

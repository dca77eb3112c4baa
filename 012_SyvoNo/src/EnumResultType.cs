/// <summary>
/// Result codes in the global namespace: ok is 0, internal_error is 10000, and each later member
/// counts up by one, so openid_error is 10025; inserting a member shifts every later value.
/// </summary>
public enum EnumResultType
{
    ok,
    internal_error = 10000,
    phone_error,
    pwd_empty_error,
    phone_or_pwd_error,
    admin_phone_error,
    api_error,
    param_read_error,
    no_account_error,
    phone_repeat_error,
    insert_error,
    update_error,
    authcontent_error,
    authtype_error,
    authorize_error,
    param_empty_error,
    maxtime_error,
    no_swt_site,
    no_phone_error,
    cmac_error,
    dynamic_pwd_error,
    phone_or_sn_error,
    cip_error,
    need_wxverify,
    wxverify_code_error,
    ip_white_error,
    openid_error
}

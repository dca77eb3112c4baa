// The data-field names that DaoSwtServer (login initialisation) hands to Dou.DbParaName to make the
// seat settings' parameter names; the enum stands nowhere in the repo: its members are the ones the callers use.
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumDbDataField
    {
        ADMIN_PHONE,
        ADMIN_TUISONG,
        ADMIN_URLS,
        ADMIN_WEIXINQRCODE,
        CHATHISTORY_FROM,
        CHATHISTORY_MESSAGE,
        CHATMESSAGE_CONTENT,
        CHATMESSAGE_ISREAD,
        CHATUSERS_HISTORYCOUNT,
        CHATUSERS_IP,
        CHATUSERS_KEFUID,
        CHATUSERS_KNEWORDS,
        CHATUSERS_LASTRECEIVETIME,
        CHATUSERS_MESSAGESTYPE,
        CHATUSERS_OPLOGINNAME,
        CHATUSERS_PHOTO,
        CHATUSERS_RECEIVEID,
        CHATUSERS_RECEIVETIME,
        CHATUSERS_TITLE,
        CHATUSERS_TQTYPE,
        CHATUSERS_USERID,
        CHATUSERS_USERNAME,
        CHOUTLINECHARS_AWAYCHAT,
        CHOUTLINECHARS_OVERCHAR,
        COLUMNS_CONTENT,
        COLUMNS_NAME,
        COLUMNS_SHOWJS,
        COLUMNS_SHOWTYPE,
        COLUMNS_URLS,
        USERS_QQ,
        USERS_REMARK,
        USERS_TITLE,
        USERS_URLS,
        USERS_WEIXINNUM,
        VISITORS_ORDERSTATE,
        __RID,
    }
}

// The field names of the add-visitor / add-conversion requests that CefAsyncTalkTree builds and reads:
// the holder stands nowhere in the repo; each constant is named <request>__<field>, and its value is that field name.
namespace EllaTec.Codes
{
    public static class TConstHelper
    {
        public const string ReadApiAddConversion__clickid = "clickid";
        public const string ReadApiAddConversion__customername = "customername";
        public const string ReadApiAddConversion__visitor = "visitor";
        public const string ReadApiAddVisitor__AesEncryptBase64String = "AesEncryptBase64String";
        public const string ReadApiAddVisitor__ChatId = "ChatId";
        public const string ReadApiAddVisitor__CurrentVisitorAreaCode = "CurrentVisitorAreaCode";
        public const string ReadApiAddVisitor__CurrentVisitorEncryptName = "CurrentVisitorEncryptName";
        public const string ReadApiAddVisitor__CurrentVisitorIsRealWhite = "CurrentVisitorIsRealWhite";
        public const string ReadApiAddVisitor__CurrentVisitorLevel = "CurrentVisitorLevel";
        public const string ReadApiAddVisitor__CurrentVisitorPhoneNum = "CurrentVisitorPhoneNum";
        public const string ReadApiAddVisitor__DepartId = "DepartId";
        public const string ReadApiAddVisitor__ImeiMd5 = "ImeiMd5";
        public const string ReadApiAddVisitor__acount = "acount";
        public const string ReadApiAddVisitor__chatid = "chatid";
        public const string ReadApiAddVisitor__customername = "customername";
        public const string ReadApiAddVisitor__fromurl = "fromurl";
        public const string ReadApiAddVisitor__inviteid = "inviteid";
        public const string ReadApiAddVisitor__sitename = "sitename";
        public const string ReadApiAddVisitor__todepart = "todepart";
        public const string ReadApiAddVisitor__touser = "touser";
        public const string ReadApiAddVisitor__unitid = "unitid";
        public const string ReadApiAddVisitor__visitor = "visitor";
    }
}

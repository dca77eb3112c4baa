// TEMPORARY copy of /tmp/stubreq/002/HiddenStrings.002.cs until stubs/HiddenStrings has it; delete then.
// Stand-ins for the string decryptors that 002 (HistoryRecord) calls and that are not in the repo:
// each answers the placeholder "#n" and decodes nothing.
//   StringDecryptor.Decrypt(n)      PublicClass.2 and others (global namespace)
//   Langs.Js(n)                     TecentTGBLL (global namespace)
//   StringTable.Decoder.Get(n)      PublicClass
//   Strings.Decoder.Get(n)          ExportFrmBLL.6
//   Common.GetTextByKey(n)          DeleteHistoryJsObject (namespace JsBridge: the class stands in that namespace, no global Common)
//   Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(n)  HistoryDetailInfoBLL, PublicClass.8, SyncDataStopwatch
public static class StringDecryptor
{
    public static string Decrypt(int number) => HiddenStrings.Placeholder.Of(number);
}

public static class Langs
{
    public static string Js(int number) => HiddenStrings.Placeholder.Of(number);
}

public static class StringTable
{
    public static class Decoder
    {
        public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

public static class Strings
{
    public static class Decoder
    {
        public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace JsBridge
{
    public static class Common
    {
        public static string GetTextByKey(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace Mf3cReKdj6NJjjTLVV
{
    public static class QQr5IYWWdrENfM1h66
    {
        public static string fd3vS7Ypfk(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

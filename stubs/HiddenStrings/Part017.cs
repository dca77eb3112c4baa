// 017_ZalneZo: the decryptors that GetChat.3.cs (CefSharpLibrary.Globalization.GetString) and MisaTo.37.cs (ErrorMessage.Get,
// ERROR_MESSAGE, the prefix of the page's error text) call: placeholders, no string decoded.
namespace CefSharpLibrary
{
    public static partial class Globalization
    {
        public static string GetString(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

public static partial class ErrorMessage
{
    public static string Get(int number) => HiddenStrings.Placeholder.Of(number);

    public static string ERROR_MESSAGE => "#ERROR_MESSAGE";
}

// 017_ZalneZo (3rd): the decryptor that GetChat.3.cs calls, CefSharpLibrary.Globalization.GetString(n) (147 sites:
// the chat-history query, its frame and callback names). Msg.GetMsg (2nd note) is in Part017 / already copied.
namespace CefSharpLibrary
{
    public static partial class Globalization
    {
        public static string GetString(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

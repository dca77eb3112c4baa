// Stand-ins for the string decryptors and the obfuscator runtime that 004 (CymeRia) calls and that are not in the
// repo: each decryptor answers the placeholder "#n" and decodes nothing; the runtime call does nothing.
public static partial class ResumableStr
{
    public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
    /// <summary>ChatData.2 appends this after its generated statements: the empty string.</summary>
    public static readonly string EMPTY = "";
}

namespace Strings
{
    public static partial class StringTable
    {
        public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace RuntimeGuard
{
    public static partial class Bootstrap
    {
        public static void FLSBsXvzWcbvP() { }
    }
}

public static partial class UICommon
{
    public static string GetI18n(int number) => HiddenStrings.Placeholder.Of(number);
}

public static partial class WindowModel
{
    public static string GetColumnName(int number) => HiddenStrings.Placeholder.Of(number);
    public static string GetSqlChatDay(int number) => HiddenStrings.Placeholder.Of(number);
}

public static partial class LanguageHelper
{
    public static string GetString(int number) => HiddenStrings.Placeholder.Of(number);
}

public static partial class Lang
{
    public static string GetText(int number) => HiddenStrings.Placeholder.Of(number);
}

public static partial class ThreadBreaker
{
    /// <summary>Obfuscator runtime call (AllOperatorData.5): does nothing.</summary>
    public static void mivovio() { }
}

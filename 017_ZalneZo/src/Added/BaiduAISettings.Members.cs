namespace ZalneZo
{
    // BaiduAISettings.8 fetches its strings by number from its own decryptor, which is not in the first commit: each
    // gives the placeholder "#n" (hidden strings stay hidden).
    internal partial class BaiduAISettings
    {
        private static string GetString(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

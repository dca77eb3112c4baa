namespace ZalneZo
{
    // GetChat.16 fetches its strings by number from its own decryptor, which is not in the first commit: each gives
    // the placeholder "#n" (hidden strings stay hidden).
    public partial class GetChat
    {
        private static string DecryptString(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace ZalneZo
{
    internal partial class Speech
    {
        // The string decryptor that Speech.2 calls as the class's own (GetString(n)) is not in the repo: its hidden
        // strings stay placeholders ("#n"), as HiddenStrings gives them.
        private static string GetString(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

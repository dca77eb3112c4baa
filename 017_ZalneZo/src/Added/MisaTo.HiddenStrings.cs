namespace ZalneZo
{
    partial class MisaTo
    {
        // The string decryptor that the MisaTo pieces call as the class's own (GetString(n)) is not in the repo: its
        // hidden strings stay placeholders ("#n"), as HiddenStrings gives them.
        private static string GetString(int number) => HiddenStrings.Placeholder.Of(number);

        // MisaTo.31 calls the same decryptor LoadString(n).
        private static string LoadString(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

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

namespace ZalneZo
{
    partial class MisaTo
    {
        // MisaTo.17 calls the same decryptor under an obfuscated name: placeholders as well.
        private static string oEqucCEXUvltcbfSIih(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace ZalneZo
{
    partial class MisaTo
    {
        // MisaTo.7 takes its landing-page path from a literal hidden by Common.Getsveh0 ("qtsM^lsW"), whose decoder is not
        // in the repo (and whose class name is a namespace of the part): the placeholder "#" + the literal, as for the
        // numbered hidden strings.
        private static string Getsveh0(string hidden) => "#" + hidden;
    }
}

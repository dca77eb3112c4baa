// Stand-in: the decryptors of hidden strings are not in the repo. No string is decoded: each call answers
// a placeholder made from its number, such as "#39500" (see the README, hidden strings).
namespace HiddenStrings
{
    public static class Placeholder
    {
        public static string Of(int number) => "#" + number;
    }
}

// Stand-in for a string decryptor that is not in the repo (010): answers the placeholder "#n", decodes nothing.
namespace XMLE5saMXs7d8iX5dY
{
    public static class PbT9PaLj8vfdOXt8Pp
    {
        public static string mgYSX51n3(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

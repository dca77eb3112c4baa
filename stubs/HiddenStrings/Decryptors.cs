// Stand-ins for the string decryptors and the obfuscator runtime that the parts call and that are not in the repo:
// each decryptor answers the placeholder "#n" and decodes nothing; each runtime call does nothing.
public static partial class EncodedStrings
{
    public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
}

namespace btFy13pd5uf4WC4h18
{
    public static partial class kgbOBx7BanbFa22Hp9
    {
        public static string ol99ukmDA(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace cJxwT5Abi5ieaPFhYb
{
    public static partial class VGBw0HDkD6ecRxNgrT
    {
        public static void MAcO6emzCk4MA() { }
    }
}

namespace y6oeWD2TEUtVhX8AAa
{
    public static class r945aRIEoKsW5knkqx
    {
        public static string ugw3VfykfS(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace gccu99CTqi8xkKAlDLS
{
    public static class eaxLJYCjIfsCXgCkn4Z
    {
        public static string vws40V4hwNo(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace QoCqgXCa54BvGANvuai
{
    public static class WcUDqECQubBHMLEqbUb
    {
        public static void yn0ZXrWzArOxm() { }
    }
}
namespace XMLE5saMXs7d8iX5dY
{
    public static class PbT9PaLj8vfdOXt8Pp
    {
        public static string mgYSX51n3(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

// 002
public static class StringDecryptor
{
    public static string Decrypt(int number) => HiddenStrings.Placeholder.Of(number);
}

public static class Langs
{
    public static string Js(int number) => HiddenStrings.Placeholder.Of(number);
}

public static class StringTable
{
    public static string Get(int number) => HiddenStrings.Placeholder.Of(number);

    public static class Decoder
    {
        public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
    }
}


namespace JsBridge
{
    public static class Common
    {
        public static string GetTextByKey(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace Mf3cReKdj6NJjjTLVV
{
    public static class QQr5IYWWdrENfM1h66
    {
        public static string fd3vS7Ypfk(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

namespace Strings
{
    public static class Decoder
    {
        public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
    }
}

// 017
public static partial class EncryptedStrings
{
    public static string Get(int number) => HiddenStrings.Placeholder.Of(number);
}

namespace cJxwT5Abi5ieaPFhYb
{
    public static partial class VGBw0HDkD6ecRxNgrT
    {
        public static void g0bmN78zrLKmt() { }
    }
}

public static partial class Msg
{
    public static string GetMsg(int number) => HiddenStrings.Placeholder.Of(number);
}

// The program's default display strings that CheckDataUtil.10 reads (moved out of the repo like its hidden strings, as
// Language.Strings in LanguageStrings.cs): each entry the code reads answers a placeholder made from its name.
namespace EllaTec.Codes.Common
{
    public static class CommonDefaultStringCollection
    {
        public const string strGlobalConstantCiteMsgReceviedCiteMsgTypeAText = "#strGlobalConstantCiteMsgReceviedCiteMsgTypeAText";
        public const string strGlobalConstantCiteMsgReceviedCiteMsgTypeGText = "#strGlobalConstantCiteMsgReceviedCiteMsgTypeGText";
        public const string strGlobalConstantCiteMsgReceviedCiteMsgTypeHText = "#strGlobalConstantCiteMsgReceviedCiteMsgTypeHText";
    }
}

// The program's display strings and markers that PeldetraManager.6 reads (UiShowStringDef, moved out of the repo like its
// hidden strings, as Language.Strings in LanguageStrings.cs): each entry the code reads answers a placeholder made from its name.
namespace EllaTec.Codes.Common
{
    public static class UiShowStringDef
    {
        public const string BdAdWz = "#BdAdWz";
        public const string BdAdWz2 = "#BdAdWz2";
        public const string EndKfAutoBusy = "#EndKfAutoBusy";
        public const string EndKfAutoFree = "#EndKfAutoFree";
        public const string KfAutoMsgType1 = "#KfAutoMsgType1";
        public const string KfAutoMsgType2 = "#KfAutoMsgType2";
        public const string KfAutoMsgType3 = "#KfAutoMsgType3";
        public const string PeldetraFromFlag1 = "#PeldetraFromFlag1";
        public const string PeldetraFromFlag2 = "#PeldetraFromFlag2";
    }
}

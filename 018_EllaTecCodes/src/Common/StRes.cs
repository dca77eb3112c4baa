// The program's localised labels that BilibiliAdvertUtil reads (StRes, moved out of the repo like its hidden strings, as
// Language.Strings in LanguageStrings.cs): each entry the code reads answers a placeholder made from its name.
namespace EllaTec.Codes.Common
{
    public static class StRes
    {
        public const string _AilibliAdvertTG__10066 = "#_AilibliAdvertTG__10066";
        public const string _AilibliAdvertTG__10067 = "#_AilibliAdvertTG__10067";
        public const string _AilibliAdvertTG__10140 = "#_AilibliAdvertTG__10140";
        public const string _AilibliAdvertTG__10142 = "#_AilibliAdvertTG__10142";
        public const string _AilibliAdvertTG__10144 = "#_AilibliAdvertTG__10144";
        public const string _AilibliAdvertTG__10145 = "#_AilibliAdvertTG__10145";
        public const string _AilibliAdvertTG__10147 = "#_AilibliAdvertTG__10147";
        public const string _AilibliAdvertTG__10148 = "#_AilibliAdvertTG__10148";
    }
}

// The program's localised text table (Language.Strings), moved out of the repo like its hidden strings: each entry the
// code reads answers a placeholder made from its name; nothing is decoded or guessed.
namespace EllaTec.Language
{
    public static class Strings
    {
        public const string ApplyChangeGroup = "#ApplyChangeGroup";
        public const string GroupManager = "#GroupManager";
        public const string AllowCustormerView = "#AllowCustormerView";

        public static class ActionLog
        {
            public const string InGeYe_SaveOne_SiteID = "#InGeYe_SaveOne_SiteID";
        }
    }
}

namespace EllaTec.Codes.Common
{
    /// <summary>The program's localised formats that QQAdvertUtil reads (moved out of the repo like the table above): placeholders made from their names.</summary>
    public static class LrLanguageUtil
    {
        public const string TGSendContent = "#TGSendContent";
    }
}

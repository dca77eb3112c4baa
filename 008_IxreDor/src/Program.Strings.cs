// The piece of Program that held its strings (S_L[], the messages, the folder suffix s48 and the table
// texts s72-s90) is not in the repo: these are hidden strings, so each gets a placeholder made from its
// name or number, with no plain text (see the README, hidden strings).
namespace IxreDor
{
    static partial class Program
    {
        internal static readonly string[] S_L = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 30), HiddenStrings.Placeholder.Of));

        static readonly string IE_t = "#IE_t", D_t = "#D_t", F_t = "#F_t", ebt = "#ebt", r = "#r";
        static readonly string sbb_t = "#sbb_t", sf_t = "#sf_t", sm_t = "#sm_t";
        static readonly string s48 = "#s48";
        static readonly string s72 = "#s72", s73 = "#s73", s83 = "#s83", s84 = "#s84", s85 = "#s85", s86 = "#s86",
            s87 = "#s87", s88 = "#s88", s89 = "#s89", s90 = "#s90";
    }
}

using Microsoft.Win32;

namespace ZalneZo
{
    // MisaTo.40 (ShenMa switches, private/public categories) sends the client's registry "safe code" as header "code"
    // through a RegeditHelper that the first commit lacks. Written from the names: the value SafeCode under the
    // program's key in the current user's registry (HKCU\Software\ZalneZo), empty when none was written.
    class RegeditHelper
    {
        internal static RegeditHelper CreateInstance() => new RegeditHelper();

        internal string Get_SafeCode()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\ZalneZo"))
                return key?.GetValue("SafeCode") as string ?? "";
        }
    }
}

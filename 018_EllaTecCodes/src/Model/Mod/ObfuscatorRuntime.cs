// The obfuscator runtime hook that these model classes call on themselves in their constructors
// (InitializeDefaults(this)); it is not in the repo and does nothing here (GUIDE.md, hidden strings:
// obfuscator runtime calls get stand-ins that do nothing).
namespace EllaTec.Codes.Model.Mod
{
    public partial class MaliceAttack { static void InitializeDefaults(object instance) { } }

    public partial class MaliceVisitorAnalysis { static void InitializeDefaults(object instance) { } }

    public partial class ModDetailedInformationDataListForHtml { static void InitializeDefaults(object instance) { } }

    public partial class ModCurrentChatInfo { static void InitializeDefaults(object instance) { } }
}

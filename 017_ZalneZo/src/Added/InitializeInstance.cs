// Obfuscator runtime hook that these model classes call on themselves in their constructors; it is not in the repo
// and does nothing here (GUIDE.md, hidden strings: obfuscator runtime calls get stand-ins that do nothing).
namespace ZalneZo
{
    public partial class ModParameter { static void InitializeInstance(object instance) { } }
    public partial class ModMsg { static void InitializeInstance(object instance) { } }
    public partial class ModMakeChatHtml { static void InitializeInstance(object instance) { } }
    public partial class ModChat { static void InitializeInstance(object instance) { } }
    public partial class KonknowleCategories { static void InitializeInstance(object instance) { } }
    public partial class Chat { static void InitializeInstance(object instance) { } }
    internal partial class AsycMsgDataResult { static void InitializeInstance(object instance) { } }
}

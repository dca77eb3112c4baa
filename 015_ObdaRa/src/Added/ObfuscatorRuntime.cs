// Obfuscator runtime hooks that these two runtime classes call on themselves in their constructors; they are not in
// the repo and do nothing here (GUIDE.md, hidden strings: obfuscator runtime calls get stand-ins that do nothing).
namespace RuntimeSupport
{
    internal partial class StartupGuard { static void qQSCUMXMKGnYED2R32s(object instance) { } }
}
namespace MetadataSupport
{
    internal partial class MetadataTokenResolver { static void AMIrDGXoY8K73einYWH(object instance) { } }
}

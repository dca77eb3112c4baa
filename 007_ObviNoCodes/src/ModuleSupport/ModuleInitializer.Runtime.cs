namespace ModuleSupport
{
    // Stand-in for the obfuscator runtime call that the constructor makes: it does nothing.
    internal partial class ModuleInitializer
    {
        static void InitializeInstance(object instance) { }
    }
}

using System;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace SyvoNo.Runtime
{
    internal class DelegateProxyLoader
    {
        internal static Module module;

        static DelegateProxyLoader()
        {
            module = typeof(DelegateProxyLoader).Assembly.ManifestModule;
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeProxies(int typemdt)
        {
            // 0x2000000 is the TypeDef table prefix, so typemdt is a row number within that table,
            // not a full token.
            Type type = module.ResolveType(0x2000000 + typemdt);
            FieldInfo[] fields = type.GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo info = fields[i];
                MethodInfo method = (MethodInfo)module.ResolveMethod(info.MetadataToken + 0x6000000);
                // Passing null as the target means each public field must be static and typed as
                // the delegate type.
                info.SetValue(null, Delegate.CreateDelegate(type, method));
            }
        }

        internal delegate void ProxyCallback(object o);
    }
}

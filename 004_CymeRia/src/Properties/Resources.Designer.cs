using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace CymeRia.Properties
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static object resourceMan;
        private static object resourceCulture;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Resources()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Resources.resourceMan == null)
                {
                    ResourceManager resourceManager = new ResourceManager("CymeRia.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceMan = resourceManager;
                }
                return (ResourceManager)Resources.resourceMan;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal static void set_Culture(object value)
        {
            Resources.resourceCulture = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal static CultureInfo get_Culture()
        {
            return (CultureInfo)Resources.resourceCulture;
        }
    }
}

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace CymeRia.Res
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class frmMain
    {
        private static object resourceMan;
        private static object resourceCulture;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal frmMain()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (frmMain.resourceMan == null)
                {
                    ResourceManager resourceManager = new ResourceManager("CymeRia.Res.frmMain", typeof(frmMain).Assembly);
                    frmMain.resourceMan = resourceManager;
                }
                return (ResourceManager)frmMain.resourceMan;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal static void set_Culture(object value)
        {
            frmMain.resourceCulture = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal static CultureInfo get_Culture()
        {
            return (CultureInfo)frmMain.resourceCulture;
        }
    }
}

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
        // Resource strings that AllOperatorData.9 reads; the .resx that held them is not in the repo.
        internal static string IMOperatoNum => ResourceManager.GetString("IMOperatoNum", (CultureInfo)resourceCulture);
        internal static string IMOperatoNumA => ResourceManager.GetString("IMOperatoNumA", (CultureInfo)resourceCulture);
        internal static string IMOperatoNumB => ResourceManager.GetString("IMOperatoNumB", (CultureInfo)resourceCulture);
        internal static string IMOperatoNumC => ResourceManager.GetString("IMOperatoNumC", (CultureInfo)resourceCulture);
        internal static string IM_intOperatoNum => ResourceManager.GetString("IM_intOperatoNum", (CultureInfo)resourceCulture);
        internal static string IM_intOperatoNumA => ResourceManager.GetString("IM_intOperatoNumA", (CultureInfo)resourceCulture);
        internal static string IM_intOperatoNumB => ResourceManager.GetString("IM_intOperatoNumB", (CultureInfo)resourceCulture);
        internal static string IM_intOperatoNumC => ResourceManager.GetString("IM_intOperatoNumC", (CultureInfo)resourceCulture);
        internal static string OMOperatoNum => ResourceManager.GetString("OMOperatoNum", (CultureInfo)resourceCulture);
        internal static string OMOperatoNumA => ResourceManager.GetString("OMOperatoNumA", (CultureInfo)resourceCulture);
        internal static string OMOperatoNumB => ResourceManager.GetString("OMOperatoNumB", (CultureInfo)resourceCulture);
        internal static string OMOperatoNumC => ResourceManager.GetString("OMOperatoNumC", (CultureInfo)resourceCulture);
        internal static string OM_intOperatoNum => ResourceManager.GetString("OM_intOperatoNum", (CultureInfo)resourceCulture);
        internal static string OM_intOperatoNumA => ResourceManager.GetString("OM_intOperatoNumA", (CultureInfo)resourceCulture);
        internal static string OM_intOperatoNumB => ResourceManager.GetString("OM_intOperatoNumB", (CultureInfo)resourceCulture);
        internal static string OM_intOperatoNumC => ResourceManager.GetString("OM_intOperatoNumC", (CultureInfo)resourceCulture);
        internal static string SUM => ResourceManager.GetString("SUM", (CultureInfo)resourceCulture);
        internal static string SqlAddOperatorFirstDay => ResourceManager.GetString("SqlAddOperatorFirstDay", (CultureInfo)resourceCulture);
        internal static string SqlDelTemp => ResourceManager.GetString("SqlDelTemp", (CultureInfo)resourceCulture);
        internal static string SqlGetOperatorFirstLastDay => ResourceManager.GetString("SqlGetOperatorFirstLastDay", (CultureInfo)resourceCulture);
        internal static string SqlGetOperatorFirstListVM1 => ResourceManager.GetString("SqlGetOperatorFirstListVM1", (CultureInfo)resourceCulture);
        internal static string SqlSetOperatorFirstMonthD => ResourceManager.GetString("SqlSetOperatorFirstMonthD", (CultureInfo)resourceCulture);
        internal static string SqlSetSyncLock => ResourceManager.GetString("SqlSetSyncLock", (CultureInfo)resourceCulture);
        internal static string failedToGetTempData => ResourceManager.GetString("failedToGetTempData", (CultureInfo)resourceCulture);
        internal static string insertDay => ResourceManager.GetString("insertDay", (CultureInfo)resourceCulture);
        internal static string insertMonth => ResourceManager.GetString("insertMonth", (CultureInfo)resourceCulture);
        internal static string logTime => ResourceManager.GetString("logTime", (CultureInfo)resourceCulture);
        internal static string operatorType => ResourceManager.GetString("operatorType", (CultureInfo)resourceCulture);
        internal static string queryTime => ResourceManager.GetString("queryTime", (CultureInfo)resourceCulture);
        internal static string system_temp_file_pwd2conn => ResourceManager.GetString("system_temp_file_pwd2conn", (CultureInfo)resourceCulture);
    }
}

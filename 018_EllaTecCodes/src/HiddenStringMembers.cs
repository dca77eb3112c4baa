// Hidden-string members that these classes call as their own and that stood in no piece: each answers the
// placeholder of its number through the stand-in decryptor (GUIDE.md, hidden strings); nothing is decoded.
using Dec = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z;

namespace EllaTec
{
    public partial class CacheTest
    {
        internal static string sX5caBmuNkydeImsxoA(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class frmMain
    {
        internal static string DecodeString(int number) => Dec.vws40V4hwNo(number);
    }
}

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree
    {
        internal static string GetText(int number) => Dec.vws40V4hwNo(number);
    }
}

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome
    {
        internal static string DecodeString(int number) => Dec.vws40V4hwNo(number);
        internal static string GetString(int number) => Dec.vws40V4hwNo(number);
        internal static string GetText(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class CefAsyncQuick
    {
        internal static string WeFur97HD5CH6wsUByW8(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class CefAsyncTalk
    {
        internal static string GetString(int number) => Dec.vws40V4hwNo(number);
        internal static string g29ZaMFKE0gw0UNyYBQI(int number) => Dec.vws40V4hwNo(number);
        // CefAsyncTalk.4 calls it as this.GetText(n): an instance member
        internal string GetText(int number) => Dec.vws40V4hwNo(number);
    }
}

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        internal static string DecryptString(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class CheckDataUtil
    {
        internal static string GetString(int number) => Dec.vws40V4hwNo(number);
        internal static string qs6i9uFDkMuvUhyReFgp(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class CommonTask
    {
        internal static string GetString(int number) => Dec.vws40V4hwNo(number);
        internal static string oMrH7AF269CguWI7BrJZ(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class PeldetraManager
    {
        internal static string GetText(int number) => Dec.vws40V4hwNo(number);
    }
}

namespace EllaTec.Codes.Dal
{
    public partial class Dao360TGServerPlus
    {
        internal static string GetText(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class DaoRobot
    {
        internal static string GetText(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class DaoSwtDownHistory
    {
        internal static string GqhMtDakbyHp1yMCHaK5(int number) => Dec.vws40V4hwNo(number);
    }
    public partial class DaoSwtDownHistory2
    {
        internal static string tOtNlXaLAfbhroZvwOes(int number) => Dec.vws40V4hwNo(number);
        internal static string Trim(int number) => Dec.vws40V4hwNo(number);
    }
}

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    public static partial class DRAVONIABusinessUtil
    {
        internal static string ppx7qXmc1oRPs2mivpNt(int number) => Dec.vws40V4hwNo(number);
    }
}

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        internal static string yBrpwnml2J0sWctKX6Pg(int number) => Dec.vws40V4hwNo(number);
    }
}

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        internal static string GetString(int number) => Dec.vws40V4hwNo(number);
        internal static string pwYWIuBq8tRtNmqW81a(int number) => Dec.vws40V4hwNo(number);
    }
}


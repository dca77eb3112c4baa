using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoTuoGuanServer
    {
        /// <summary>
        /// Whether this seat's client may let the robot host (托管) its chats (ModSwtPoolSyncItem.IsCanAutoTuoGuanRobot):
        /// the check stood in no piece; it asks the seat's function rights pulled at login for the robot function, so it
        /// stays in force (the server stand-in grants no paid function).
        /// </summary>
        public static bool CheckCurrentClientIsCanUseTuoGuanRobot(ModSwtPoolSyncItem swtItem)
        {
            return swtItem != null && swtItem.SwtFunctionAuthList != null && swtItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot);
        }
    }
}

/*
 * Decides whether a chat item is a Baidu promotion chat that should be handled as a released
 * intelligent-agent robot, and hides its robot icon when it is; any exception during the check
 * yields false.
 */
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EllaTec.Properties;

namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        /// <summary>
        /// 百度智能体入口检查
        /// </summary>
        public static bool CheckIsHasReleasedBaiduZhiNengTiRobot(ModChatItem chatItem)
        {
            try
            {
                if (chatItem != null )
                {
                    // Only BDTG items whose source type is either of the two ZhiNengZiXun kinds
                    // qualify; all others fall through to false.
                    if ((chatItem.AppType == EnumAppType.BDTG && chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.ZhiNengZiXun )
                       || (chatItem.AppType == EnumAppType.BDTG && chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.NewZhiNengZiXun))
                    {
                        string PeldetraNotice = chatItem.BaiduTuiGuangInfo.PeldetraNotice;
                        if (string.IsNullOrEmpty(PeldetraNotice))
                        {
                            return false;
                        }
                        // Only an exact, case-sensitive match counts; a value with extra text
                        // after the marker returns false.
                        if (PeldetraNotice == "zhinengTiId_")
                        {
                            // The icon is hidden before returning true, so a true result always
                            // leaves IconDisplay false.
                            chatItem.BaiduRobotIcon.IconDisplay = false;
                            return true;
                        }
                    }
                }
            }
            catch
            {
                
            }
            // Reached for a null item, a non-matching type or notice, or a swallowed exception.
            return false;
        }

        public DaoBdtgServer()
        {

        }

    }
}

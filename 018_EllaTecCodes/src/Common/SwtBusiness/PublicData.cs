/*
 * Holds shared HTML templates and a display switch, and answers two per-operator questions by
 * fetching the operator record from the application's task pool by site and user id. Both checks
 * return false when no record is found or when any step throws, because exceptions are caught and
 * dropped.
 */
using System;
using System.Net.NetworkInformation;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using System.Web.UI;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using EllaTec.Codes.Model;

namespace EllaTec.Codes.Common.SwtBusiness
{
    /// <summary>
    /// 基础數據列表
    /// </summary>
   public  class PublicData
    {
       /// <summary>
       /// {0} fills the hiddendatatype attribute and {1} fills the hiddendatainfo attribute;
       /// display:none keeps the span out of view.
       /// </summary>
       public const string MsgWithNotDisplayInfoUseSpanInHiddenInfoTemplate = "<span qudaodata-hiddendatatype=\"{0}\" qudaodata-hiddendatainfo=\"{1}\" style=\"display:none\"></span>";
       /// <summary>
       /// A static field that any caller can change for the whole process; it starts as true.
       /// </summary>
       public static bool IsShowQuDaoAgentRobotNameFuncSwitch = true;
       public const string MsgWithNotDisplayInfoUseInputInHiddenInfoTemplate = "<input qudaodata-hiddendatatype=\"{0}\" qudaodata-hiddendatainfo=\"{1}\" type=\"hidden\" value=\"\" />";
       /// <summary>
       /// Takes three format slots, and only the first is shown in bold.
       /// </summary>
       public const string VisitorMsgCiteMsgInfoTemplate = "<div class=\"visitormsg-citemsg-yinyong\"><b>{0}</b>{1}{2}</div>";
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public static bool NoViewLocation(string siteId, string userId)
       {
           bool bRet = false;

           try
           {
               var tmpOperator = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteId, userId);

               if (tmpOperator != null)
               {
                   // Admins always get true; other operators get true only when they lack the k29
                   // purview.
                   if (tmpOperator.IsAdmin)
                       bRet = true;
                   else
                       bRet = !(SwtPurviewUtil.CheckOperatorPurview(tmpOperator, EnumOperatorPurview.k29));
               }
           }
           catch (Exception)
           {
           }
           return bRet;
       }
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public static bool CheckIsUseKeyWordAutoReply(string siteId, string userId)
       {
           var bRet = false;
           try
           {
               var tmpOperator = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteId, userId);
               if (tmpOperator != null)
               {
                   var keywords = (string)(tmpOperator.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.KeyWordAutoReplay));
                   // An empty keyword setting means false, whatever the type setting holds.
                   if (!string.IsNullOrEmpty(keywords))
                   {
                       var type = (string)(tmpOperator.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.KeyWordAutoReplayType));
                       if (!string.IsNullOrEmpty(type))
                       {
                           var types = CheckDataUtil.Check_Int(type);
                           if (types > 0)
                           {
                               // Example: a type of "1" gives true, while "2", "3" or "4" give
                               // false, as does any result of zero or below.
                               if (!(types == 2 || types == 3 || types == 4))
                                   bRet = true;
                           }
                       }
                   }
               }
           }
           catch
           {
           }
           return bRet;
       }
    }
}

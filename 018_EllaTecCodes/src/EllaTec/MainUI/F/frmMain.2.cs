using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.CaseRecord;
using EllaTec.Codes.MainUI.F.MediaLoadControl;
using EllaTec.Codes.MainUI.F.SearchConditionControl;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Skinning;
using EllaTec.Codes.JsonEntity.QueueSetting;
using HtmlUI.BindObject;
using EllaTec.Codes.JsonEntity.CaseRecordManager;
using HtmlUI;
using EllaTec.Codes.Http;
using EllaTec.Codes.BLL;
using EllaTec.Codes.Report;
using EllaTec.MainUI.F;
using EllaTec.Codes.JsonEntity.InformationPush;
using System.Management;
using System.Collections.Concurrent;
using EllaTec.Codes.Dal;
using System.Data.SQLite;
using Microsoft.Win32;
using System.Security.Principal;
using EllaTec.Codes.WebOther;
using EllaTec.Codes.WebOther.TriggerPassword;
namespace EllaTec.MainUI.F
{
    /// <summary>
    /// 客户端主界面
    /// </summary>
    public partial class frmMain : FormBaseSkin
    {
    }
}

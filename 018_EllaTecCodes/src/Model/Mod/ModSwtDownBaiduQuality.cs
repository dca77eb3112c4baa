using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Http;
using System.Web;
using EllaTec.Codes.BLL;
using System.Collections.Concurrent;
using C1.C1Zip;
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 历史消息下载主线程检查图片
    /// </summary>
    public partial class ModSwtDownBaiduQuality
    {

        #region 静态变量及方法

        /// <summary>
        /// 当前下载实例
        /// </summary>
        public static ModSwtDownBaiduQuality DownInstance { get; set; }

        /// <summary>
        /// 开启下载
        /// </summary>
        /// <param name="_callForm">来源</param>
        /// <param name="startTime">订阅开始时间</param>
        /// <param name="endTime">订阅结束时间</param>
        /// <param name="_syncItem">坐席池子的对象</param>
        public static void StartDownload(
            EnumDownBaiduQualityDataType _callForm, 
            DateTime startTime, 
            DateTime endTime, 
            ModSwtPoolSyncItem _syncItem)
        {
            //构建新实例
            ModSwtDownBaiduQuality.DownInstance = new ModSwtDownBaiduQuality();

            //开启
            Task.Factory.StartNew(new Action<object>((myState) =>
            {
                // DownInstance is read when the task runs, not when it is queued. A second
                // StartDownload in between makes both tasks use the newer instance. Exceptions
                // inside the task are not observed by this caller.
                ModSwtDownBaiduQuality.DownInstance.DownStart(0, startTime, endTime, _callForm, _syncItem);
            }), null);
        }

        #endregion
    }
}

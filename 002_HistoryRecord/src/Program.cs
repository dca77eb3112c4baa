using System;
using System.Web;
using System.Windows.Forms;
using HistoryRecord.Common;
using HistoryRecord.Common.Enums;
using HistoryRecord.Model.Jsons;
using Newtonsoft.Json;

namespace HistoryRecord
{
    static class Program
    {
        /// <summary>
        /// Started by EllaTec (AppSendParaUtil.RunHistoryForm) as
        /// HistoryRecord.exe "LrPoint.EnString(UrlEncode(json), "HistoryRecord")" AppName IntervalSeconds,
        /// the JSON being the start data (HistoryRecordInitData).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            var json = HttpUtility.UrlDecode(LRHistoryRecordExtend.Common.LrPoint.DeString(args[0], OtherAppType.HistoryRecord.ToString()));
            PublicData.Instance.HistoryInitData = JsonConvert.DeserializeObject<HistoryRecordInitData>(json);
            if (args.Length > 1) PublicData.Instance.AppType = (OtherAppType)Enum.Parse(typeof(OtherAppType), args[1]);
            if (args.Length > 2) PeldetraManager.PeldetraRevisitInterval = int.Parse(args[2]);
            AutoMapper.Mapper.Initialize(c =>
            {
                c.CreateMap<Model.SqliteModel.Chart.V_visitors, Model.Dtos.V_visitorsOutputDto>();
            });
            Net.HtmlUI.HtmlUILauncher.InitializeChromium();
            Application.EnableVisualStyles();
            var form = new HistoryFrm();
            form.RegisterPage();
            Application.Run(form);
        }
    }
}

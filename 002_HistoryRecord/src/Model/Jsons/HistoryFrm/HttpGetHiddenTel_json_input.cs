/*
 * Request body for showing or hiding a phone number; every field is sent as text.
 */
namespace HistoryRecord.Model.Jsons.HistoryFrm
{
    // http请求 显示 隐藏手机号 入参
    public class HttpGetHiddenTel_json_input
    {
        public string endtick { get; set; }
        public string tel_id { get; set; }
        public string type { get; set; }
    }
}

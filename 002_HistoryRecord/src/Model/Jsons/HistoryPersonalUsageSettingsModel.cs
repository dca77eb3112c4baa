/*
 * Reads a JSON settings string into boolean display flags, changing only the flags whose keys are
 * present. A null or empty string changes no flags; instead it serializes a fresh default instance
 * and passes it, with the main process id, to SendToLRAppPara. Any exception in the try block sets
 * four flags to false. The completion flag is set last, on every path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace HistoryRecord.Model.Jsons
{
    public class HistoryPersonalUsageSettingsModel
    {
        /// <summary>
        /// JsonIgnore keeps this flag out of the JSON that JsonConvert produces, including the
        /// default instance sent on empty input.
        /// </summary>
        [JsonIgnore]
        public bool is_parse_completed { get; set; }
        public bool show_row_number { get; set; }
        public bool batch_peration { get; set; }
        public bool report_use_datetime_format { get; set; }
        /// <summary>
        /// The only flag that defaults to true, so the default instance sent on empty input carries
        /// true here.
        /// </summary>
        public bool disabled_baidu_quality { get; set; } = true;
        public bool chat_msg_all_justifyleft { get; set; }
        public void ParseSettingString(string settingString) 
        {
            try 
            {
                if (!string.IsNullOrEmpty(settingString))
                {
                    // JObject.Parse throws on malformed text or on JSON that is not an object, and
                    // the catch handles it.
                    var JObjectDefaultSetting = JObject.Parse(settingString);
                    if (JObjectDefaultSetting.ContainsKey("show_row_number")) 
                    {
                        // ToObject<bool> throws if the value cannot convert, so flags already read
                        // before that key are then reset by the catch.
                        this.show_row_number = JObjectDefaultSetting["show_row_number"].ToObject<bool>(); 
                    }
                    if (JObjectDefaultSetting.ContainsKey("batch_peration"))
                    {
                        this.batch_peration = JObjectDefaultSetting["batch_peration"].ToObject<bool>();
                    }
                    if (JObjectDefaultSetting.ContainsKey("report_use_datetime_format"))
                    {
                        this.report_use_datetime_format = JObjectDefaultSetting["report_use_datetime_format"].ToObject<bool>();
                    }
                    if (JObjectDefaultSetting.ContainsKey("disabled_baidu_quality"))
                    {
                        this.disabled_baidu_quality = JObjectDefaultSetting["disabled_baidu_quality"].ToObject<bool>();
                    }
                    if (JObjectDefaultSetting.ContainsKey("chat_msg_all_justifyleft"))
                    {
                        this.chat_msg_all_justifyleft = JObjectDefaultSetting["chat_msg_all_justifyleft"].ToObject<bool>();
                    }

                } else {
                    //如果没有相关配置 默认返回到主窗口 
                    var default_setting = new HistoryPersonalUsageSettingsModel();
                    HistoryRecord.Common.AppSendParaUtil.SendToLRAppPara(HistoryRecord.Common.PublicData.Instance.HistoryInitData.swtMainProcessId, "HistoryExecutableFunction_LoadingPersonalUsageSettingsHtml", JsonConvert.SerializeObject(default_setting),string.Empty);
                }
            }catch (Exception){
                // disabled_baidu_quality is not reset here; it keeps its default or any value read
                // before the failure.
                this.show_row_number = false;
                this.batch_peration = false;
                this.report_use_datetime_format = false;
                this.chat_msg_all_justifyleft = false;
            }
            // Runs after both success and the catch, so it marks the attempt as finished, not as
            // successful.
            this.is_parse_completed = true;
        }
    }
}

using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.VisitorArchives;

namespace HistoryRecord.Model.Jsons.VisitorArchives
{
    /// <summary>
    /// Fields sent when a visitor's archive entry is updated; with no JsonProperty attributes, the
    /// serialized keys are the property names exactly as cased here.
    /// </summary>
    public class UpdateVisitorArchives_json_input
    {
        /// <summary>
        /// 唯一索引
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 访客ID
        /// </summary>
        public string visitorid { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string mobile { get; set; }

        public string wxcode { get; set; }

        /// <summary>
        /// 归属操作人
        /// </summary>
        public string guishuoperator { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        public string peldetra_source { get; set; }


        /// <summary>
        /// Kept as a string, so the time format is whatever the caller writes.
        /// </summary>
        public string vtime { get; set; }

        /// <summary>
        /// 访客类型
        /// </summary>
        public string visitortype { get; set; }

        /// <summary>
        /// 第三标识
        /// </summary>
        public string thirdmark { get; set; }

        public string qq { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 年龄
        /// </summary>
        public string age { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string sex { get; set; }

        public string tag { get; set; }

        /// <summary>
        /// Sent like every other field; a null value is still serialized unless the serializer
        /// settings drop nulls.
        /// </summary>
        public string param2 { get; set; }
    }
}
